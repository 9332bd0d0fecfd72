/*
 * Fills a trigger area with pooled objects while the player is inside it. On entry it pops
 * max_objects objects, each with a key picked at random from allowed_objects_keys, and places each
 * on the ground at a random point within spawn_radius. On exit it returns every spawned object to
 * the pool and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnZone : MonoBehaviour
{
	private const float _aux_height = 100f;

	public int max_objects;
	public float respawn_cd;

	public float activate_radius;
	public float spawn_radius;
	
	public LayerMask layer_mask;

	public string[] allowed_objects_keys;

	MonoPull pull;

	List<GameObject> objects_spawned;

	void Start()
	{
		objects_spawned = new List<GameObject>();
		pull = MonoPull.Instance;
	}

	void OnTriggerEnter(Collider trigger)
	{
		if (trigger.GetComponent<PlayerController>() == null)
			return;

		for (int i = 0; i < max_objects; i++)
			Spawn();
	}

	void OnTriggerExit(Collider trigger)
	{
		if (trigger.GetComponent<PlayerController>() == null)
			return;

		Clear();
	}

	private void Spawn()
	{
		Vector3 spawn_pos = GetRndSpawnPosition();
		GameObject obj = pull.Pop(GetRndObject());

		obj.transform.position = spawn_pos;

		objects_spawned.Add(obj);
	}

	private void Clear()
	{
		for (int i = 0; i < objects_spawned.Count; i++)
			pull.Return(objects_spawned[i]);

		objects_spawned.Clear();
	}

	private Vector3 GetRndSpawnPosition()
	{
		// The random point is lifted _aux_height above the zone and cast straight down onto
		// layer_mask to find the ground.
		Vector2 rnd = Random.insideUnitCircle * spawn_radius;
		Vector3 aux_pos = new Vector3(rnd.x, _aux_height, rnd.y) + transform.position;

		RaycastHit hit;
		Ray ray = new Ray(aux_pos, -Vector3.up);

		// With no ground below, the point stays in the disc at the zone's height.
		if (!Physics.Raycast(ray, out hit, 500f, layer_mask))
			return aux_pos - Vector3.up * _aux_height;

		return hit.point;
	}

	private string GetRndObject()
	{
		return allowed_objects_keys[Random.Range(0, allowed_objects_keys.Length)];
	}

	/// <summary>
	/// Editor helper that moves the zone onto the first surface below it or, failing that, the
	/// first surface above, within 3000 units.
	/// </summary>
	[ContextMenu("AttachToGround")]
	public void AttachToGround()
	{
		RaycastHit hit;

		Ray ray = new Ray(transform.position, -Vector3.up);

		Ray ray2 = new Ray(transform.position, Vector3.up);

		if (Physics.Raycast(ray, out hit, 3000, layer_mask))
		{
			transform.position = hit.point;
		}
		else if (Physics.Raycast(ray2, out hit, 3000, layer_mask))
		{
			transform.position = hit.point;
		}
	}
}
