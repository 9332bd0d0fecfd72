using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Radar : MonoBehaviour
{

	private const float MAXR = 150f; //radar radius
	public GameObject pull;
	private List<Transform> pullAnimals;
	private NPCBehaviour[] npces;
	public GameObject[] gr; //10 grid objects
	Transform playerTransform;

	Color calpha;
	float x;
	float y;
	float player_yaw;

	void Awake()
	{
		// White with zero alpha hides a blip without disabling its object.
		calpha = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		playerTransform = GameObject.Find("Player").transform;
		pullAnimals = new List<Transform>();
	}

	void Update()
	{
		player_yaw = playerTransform.transform.rotation.eulerAngles.y; //rotation of the main hero, in case that the character will not be invisible while rotating.
		// Turning the radar by the player's yaw keeps the blips lined up with the player's
		// heading.
		gameObject.transform.rotation = Quaternion.Euler(0f, 0f, player_yaw); //hiding while rotating
		for (int i = 0; i < gr.Length; i++)
			gr[i].GetComponent<Image>().color = calpha; //Hiding(transparency) all the grids

		pullAnimals.Clear(); //cleaning up the animal list
		npces = pull.GetComponentsInChildren<NPCBehaviour>();  //the animals of the current respawned mob pools assign into the animal list
		foreach (NPCBehaviour npc in npces)
		{
			// Only active animals get blips.
			if (npc.gameObject.activeSelf)
			{
				pullAnimals.Add(npc.gameObject.transform);
			}
		}


		//распознование
		for (int i = 0; i < pullAnimals.Count && i < gr.Length; i++)
		{

			Vector3 difference = pullAnimals[i].transform.position - (playerTransform.position); //distance between animals and the player
																								//distance calculation by Pythagorean theorem
			if (difference.sqrMagnitude < 4950f)
			{

				// Harmful and aggressive is red, harmful but passive is yellow, and damage 0 is
				// green.
				if (pullAnimals[i].GetComponent<NPCBehaviour>().damage > 0)
				{
					if (pullAnimals[i].GetComponent<NPCBehaviour>().agressive == true)
					{
						gr[i].GetComponent<Image>().color = Color.red;
					}
					else
					{
						gr[i].GetComponent<Image>().color = Color.yellow;
					}
				}
				else
				{
					gr[i].GetComponent<Image>().color = Color.green;  //if can be eaten, green.
				}
			}
			else
			{
				gr[i].GetComponent<Image>().color = calpha;
			}
			player_yaw = playerTransform.transform.rotation.eulerAngles.y;

			// World x/z maps straight to local x/y, e.g. an animal 30 units along x sits 30 UI
			// units right before the radar's rotation.
			gr[i].transform.localPosition = new Vector3(difference.x, difference.z, 0f);

		}

	}
}
