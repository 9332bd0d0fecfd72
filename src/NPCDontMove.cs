/*
 * Snaps the object back to its start position each frame unless the player is closer than
 * canMoveWhenPlayerCloserThan.
 */
using UnityEngine;

public class NPCDontMove : MonoBehaviour
{
	private Vector3 initialPosition;

	public float canMoveWhenPlayerCloserThan = 100;

	void Start()
	{
		// Recorded once, so every reset returns to this same point.
		initialPosition = gameObject.transform.position;
	}

	void Update()
	{
		if (!PlayerIsNear(canMoveWhenPlayerCloserThan))
			gameObject.transform.position = initialPosition;
	}

	bool PlayerIsNear(float radius)
	{
		return Vector3.Distance(transform.position, PlayerController.Instance.gameObject.transform.position) < radius ? true : false;
	}
}
