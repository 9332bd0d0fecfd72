/*
 * At start, if the mission level matches, moves the object named Player to the start transform's
 * position and rotation.
 */
using UnityEngine;

public class PlayerStartPosition : MonoBehaviour
{
	public Transform startPosition;
	public int levelNumber;

	GameObject player;

	void Start()
	{
		if (StaticData.MissionLevel == levelNumber)
		{
			player = GameObject.Find("Player");
			player.transform.position = startPosition.position;
			player.transform.rotation = startPosition.rotation;
		}
	}
}
