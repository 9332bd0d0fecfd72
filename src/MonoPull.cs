/*
 * Keeps pools of reusable objects keyed by name, and Init must run before Pop or Return. Init sets
 * Instance and treats each direct child as one pool: its first child is the template to clone and
 * the rest become free entries. Pop hands out a free entry, cloning the template when none is
 * free, and Return marks the entry free again and deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonoPull : MonoBehaviour
{
	public static MonoPull Instance;

	Dictionary<string, List<PullNode>> pools; // key, пул
	Dictionary<string, GameObject> templates; // key, исходник

	class PullNode
	{
		public GameObject obj;
		/// <summary>
		/// True while handed out by Pop; new nodes start false whatever the GameObject's own active
		/// state.
		/// </summary>
		public bool active;
	}

	public void Init ()
	{
		Instance = this;

		pools = new Dictionary<string, List<PullNode>>();
		templates = new Dictionary<string, GameObject>();

		for(int i = 0;i < transform.childCount;++ i){
			Transform parent = transform.GetChild(i);
			// Two children with the same name make Dictionary.Add throw.
			pools.Add(parent.name, new List<PullNode>());
			// Первый child является по совместительству объектом,
			// который копируется
			templates.Add(parent.name, parent.GetChild(0).gameObject);

			// Добавляем остальные элементы в пул
			for(int j = 1;j < parent.childCount;++ j)
				pools[parent.name].Add(new PullNode(){obj = parent.GetChild(j).gameObject});
		}
	}

	public GameObject Pop (string key)
	{
		PullNode location = pools[key].Find(x => x.active == false);

		if(location == null){
			location = Extend(key);
		}

		location.active = true;

		location.obj.SetActive(true);
		return location.obj;
	}

	public void Return (GameObject obj, string key)
	{
		PullNode location = pools[key].Find(x => x.obj == obj);
		location.active = false;

		location.obj.SetActive(false);
	}

	public void Return (GameObject obj)
	{
		// Searches every pool for the object; First throws if no pool holds it.
		string key = pools.First(x => x.Value.Find(y => y.obj == obj) != null).Key;
		Return(obj, key);
	}

	PullNode Extend (string key)
	{
		GameObject addObject = Instantiate(templates[key]);
		addObject.transform.SetParent(templates[key].transform.parent);

		PullNode location = new PullNode(){obj = addObject};
		pools[key].Add(location);

		return location;
	}
}
