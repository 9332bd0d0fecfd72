/*
 * Marks the current mission's target zone and points an arrow toward it. SetMission moves a sphere
 * trigger to positions[id] with radius radiuses[id] and clears correct_zone; the player entering
 * sets correct_zone and raises OnZoneReached, and leaving clears it.
 */
using System;
using UnityEngine;

public class TaskAuxScript : MonoBehaviour {
	public Transform arrow;
	public bool correct_zone;
	private int ID;

	public Transform[] positions;
	public float[] radiuses;
	public string[] special_names;

	event System.Action zoneReached;
	public event System.Action OnZoneReached
	{
		add
		{
			zoneReached += value;
		}
		remove
		{
			zoneReached -= value;
		}
	}

	Vector3 tmpVect3 = new Vector3();
	
	public void SetMission(int id)
	{
		ID = id;

		// A radius of 0 means the mission has no zone: the trigger is off and correct_zone is
		// already true.
		if (radiuses[id] == 0)
		{
			GetComponent<SphereCollider>().enabled = false;
			correct_zone = true;
			arrow.gameObject.SetActive(false);
		}
		else
		{
			GetComponent<SphereCollider>().enabled = true;
			transform.position = positions[id].position;
			GetComponent<SphereCollider>().radius = radiuses[id];
			correct_zone = false;
			arrow.gameObject.SetActive(true);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag != "Player")
			return;

		correct_zone = true;
		if (zoneReached != null) zoneReached();
	}
	void OnTriggerExit(Collider col)
	{
		if (col.tag != "Player")
			return;

		correct_zone = false;
	}

	void Update()
	{
		if (radiuses[ID] == 0)
			return;

		arrow.LookAt(transform);
		tmpVect3 = arrow.eulerAngles;
		// After the arrow faces the zone, its x tilt is forced to 60 degrees.
		tmpVect3.x = 60;
		arrow.eulerAngles = tmpVect3;
	}

	/// <summary>
	/// Places the zone like SetMission and logs the entry, but leaves the arrow and ID unchanged.
	/// </summary>
	public void DebugActivateTask(int id)
	{
		print(string.Format("ID: {0}, Position: {1}, Radius: {2}, Special: {3}", id,
			radiuses[id] != 0 ? positions[id].position.ToString() : "-",
			radiuses[id] != 0 ? radiuses[id].ToString() : "-",
			special_names[id]));

		GetComponent<SphereCollider>().enabled = true;
		transform.position = positions[id].position;
		GetComponent<SphereCollider>().radius = radiuses[id];
		correct_zone = false;
	}
}
