/*
 * Keeps a pooled population of NPCs around the player. Init starts a coroutine that runs every
 * respawn_cd seconds. Each tick it returns far-away spawned NPCs to the pool and, while fewer than
 * max_objects are live, spawns one more at a random ground point in a ring around the player. The
 * first time a pooled object is spawned, it is wrapped in an NPCNode, its destroy, death and eat
 * events are subscribed, and OnInit is raised; OnSpawn is raised on every spawn. Init must run
 * before anything else, because the lists, pool and player are set only there.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BotController : MonoBehaviour
{
	#region Singleton
	public static BotController Instance;
    #endregion
    /// <summary>
    /// The spawn ray starts this far above the player and is cast 500 units down, so it reaches
    /// down to 300 below the player's height.
    /// </summary>
    const float _aux_height = 200f;

    public event System.Action<NPCBehaviour> OnDeath;
    public event System.Action<NPCBehaviour> OnInit;
    public event System.Action<NPCBehaviour> OnSpawn;
    public event System.Action<NPCBehaviour> OnEated;
    
	public float max_spawn_radius;
	public float min_spawn_radius;
	/// <summary>
	/// Compared against squared distance, so a 50-unit despawn distance is entered as 2500.
	/// </summary>
	public float destroy_radius_sqr;
	public int max_objects;
	public float respawn_cd;
	public LayerMask layer_mask;
    public GameObject obj_with_allowed_layer;
    public string[] keys;

	//Inner
	MonoPull pull;
	/// <summary>
	/// NPCs currently live in the world; entries are removed when returned to the pool.
	/// </summary>
	List<NPCNode> objects_spawned;
    /// <summary>
    /// Every object ever wired to this controller, kept across pool returns so a reused object is
    /// not subscribed twice.
    /// </summary>
    List<NPCNode> all_inited_npc;
	Transform player;

	class NPCNode
	{
		public GameObject								obj;
		public string									pull_key;
		public bool										inited;
        private NPCBehaviour							npc;

		public NPCNode(GameObject obj, string pull_key)
		{
			this.obj = obj;
			this.pull_key = pull_key;
            npc = obj.GetComponent<NPCBehaviour>();
		}

		public Vector3 position
		{
			get
			{
				return obj.transform.position;
			}
		}

        public NPCBehaviour NPC
        {
            get
            {
                return npc;
            }
        }
	}

	public void Init()
	{
        Instance = this;
        objects_spawned = new List<NPCNode>();
        all_inited_npc = new List<NPCNode>();
		pull = MonoPull.Instance;
		player = MainConroller.Instance.player.transform;
		StartCoroutine("cr_SpawnCD");
	}

	IEnumerator cr_SpawnCD()
	{
		WaitForSeconds wait = new WaitForSeconds(respawn_cd);
		while (true)
		{
			// Walks backwards because ReturnInPull removes from objects_spawned; a forward loop
			// would skip the element after each removal.
			for (int i = objects_spawned.Count - 1; i >= 0; i--)
			{
				if (Vector3.SqrMagnitude(objects_spawned[i].position - player.position) > destroy_radius_sqr && !objects_spawned[i].NPC.dontDestroy)
				{
					ReturnInPull(objects_spawned[i]);
				}
			}

			// At most one spawn per tick, so refilling from 0 to max_objects takes max_objects
			// ticks.
			if (objects_spawned.Count < max_objects)
			{
				Spawn();
			}

			yield return wait;
		}
	}

	void ReturnInPull(NPCNode node)
	{
		pull.Return(node.obj, node.pull_key);
		objects_spawned.Remove(node);
	}

	void Spawn()
	{
		bool error;
		Vector3 spawn_point = GetRndSpawnPosition(out error);

        // No valid point was found within the sample budget, so nothing is popped this tick.
        if (error)
        {
            return;
        }

        string key = GetRndObject();
		GameObject obj = pull.Pop(key);
		obj.transform.position = spawn_point;

		var npc_component = obj.GetComponent<NPCBehaviour>();

        // Pooled objects come back on later pops, so matching by object reference limits event
        // wiring and OnInit to the first spawn of each object.
        var check = all_inited_npc.Find(x => x.obj == obj);
		if (check == null)
		{
			check = new NPCNode(obj, key);
            all_inited_npc.Add(check);
			npc_component.OnDestroy += OnNPCDestroy;
			npc_component.OnDeath += OnNPCDie;
            npc_component.OnEat += OnNPCEaten;
			check.inited = true;

            if (OnInit != null)
            {
                OnInit(npc_component);
            }
		}

		objects_spawned.Add(check);

        // Runs on every spawn, including reused objects, so per-life state is reset each time.
        npc_component.Init();

        if (OnSpawn != null)
        {
            OnSpawn(npc_component);
        }
	}

    public void OnNPCEaten(Food sender)
    {
        // Matched by GameObject; an object no longer in objects_spawned is ignored and OnEated is
        // not raised.
        var check = objects_spawned.Find(x => x.obj == sender.gameObject);

        if (check == null)
        {
            return;
        }

        ReturnInPull(check);

        if (OnEated != null)
        {
            OnEated(check.NPC);
        }
    }

	void OnNPCDestroy(NPCBehaviour sender)
	{
		// Does nothing if the NPC was already returned, e.g. by the distance check.
		var check = objects_spawned.Find(x => x.NPC == sender);

		if (check == null)
		{
			return;
		}

		ReturnInPull(check);
	}

	public void OnNPCDie(NPCBehaviour sender)
	{
        if (OnDeath != null)
        {
            OnDeath(sender);
        }
	}

	/// <summary>
	/// Returns each live object under its own pool key and empties the live list; all_inited_npc
	/// and the event subscriptions stay.
	/// </summary>
	void Clear()
	{
		for (int i = 0; i < objects_spawned.Count; i++)
		{
			pull.Return(objects_spawned[i].obj, objects_spawned[i].pull_key);
		}

		objects_spawned.Clear();
	}

	/// <summary>
	/// Uses two-stage rejection sampling. First, points are drawn in the disc of max_spawn_radius
	/// until one lies outside min_spawn_radius; with radii 40 and 20 about 75% pass. Second, a ray
	/// is cast down at that offset from the player. A miss or a wrong layer sends it back to stage
	/// one. samples_left counts all stage-one draws, so stage-two failures also use up the budget
	/// of 100.
	/// </summary>
	Vector3 GetRndSpawnPosition(out bool error)
	{
		error = false;
		Vector2 spawn_vect = Vector2.zero;
		bool complite_stage_one = false;
		bool complite_stage_two = false;

		RaycastHit rh = new RaycastHit();

        int samples_left = 100;
		while (!complite_stage_two)
		{
			while (!complite_stage_one)
			{
				spawn_vect = Random.insideUnitCircle * max_spawn_radius;

				complite_stage_one = spawn_vect.x * spawn_vect.x + spawn_vect.y * spawn_vect.y > min_spawn_radius * min_spawn_radius;
                samples_left--;

                if (samples_left <= 0)
                {
                    error = true;
                    print("Err");
                    return Vector3.zero;
                }
			}

			Vector3 ray_origin = new Vector3(spawn_vect.x, _aux_height, spawn_vect.y) + player.position;
            Ray ray = new Ray(ray_origin, -Vector3.up);

			Physics.Raycast(ray, out rh, 500, layer_mask);

			// layer_mask filters what the ray can hit; the hit must then also be exactly on
			// obj_with_allowed_layer's layer.
			complite_stage_two = rh.collider != null && rh.collider.gameObject.layer == obj_with_allowed_layer.layer;

			complite_stage_one = false;
		}

		return rh.point;
	}

    string GetRndObject()
    {
        // The int overload of Random.Range excludes the maximum, so each key is equally likely; an
        // empty keys array throws.
        return keys[Random.Range(0, keys.Length)];
    }
}
