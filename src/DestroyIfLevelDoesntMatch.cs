/*
 * Removes its object at start when the mission level differs.
 */
using UnityEngine;

public class DestroyIfLevelDoesntMatch : MonoBehaviour 
{
	public int levelNumber;

	void Start () 
	{
		if (StaticData.MissionLevel != levelNumber)
			Destroy(gameObject);
	}
}
