/*
 * Reports eaten food to the task controller and destroys it, and initializes an NPC and reports
 * its death to the bot controller.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour
{
	void Start()
	{
		Food food = GetComponent<Food>();

		if (food != null)
		{
			food.OnEat += (obj) =>
			{
				MainConroller.Instance.task_controller.ItemEated(food);
				Destroy(gameObject);
			};
		}

		NPCBehaviour npc = GetComponent<NPCBehaviour>();

		if (npc != null)
		{
			npc.Init();

			npc.OnDeath += (obj) =>
			{
				BotController.Instance.OnNPCDie(npc);
			};
		}
	}
}
