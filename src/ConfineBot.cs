using UnityEngine;

public class ConfineBot : MonoBehaviour
{
	public int levelNumber;
	private Vector3 initialPosition;

	public TaskController task;
	public float canMoveWhenPlayerCloserThan = 100;

	private NPCBehaviour bot;

	void Start()
	{
		// Destroy takes effect at the end of the frame, so a mismatched level returns here and
		// leaves the mission arrow alone.
		if (StaticData.MissionLevel != levelNumber)
		{
			Destroy(gameObject);
			return;
		}

		bot = gameObject.GetComponent<NPCBehaviour>();

		initialPosition = gameObject.transform.position;
		
		task.arrow.LookAt(gameObject.transform.position);
		task.arrow.gameObject.SetActive(true);
	}

	void Update()
	{
		// Until the player comes within range, the bot is pinned to its spawn point every frame.
		if (!PlayerIsNear(canMoveWhenPlayerCloserThan))
			gameObject.transform.position = initialPosition;

		if (bot != null && bot.HP <= 0)
		{
			// Nulling bot keeps CompleteMission from firing again on later frames.
			bot = null;
			task.CompleteMission();
		}
	}

	bool PlayerIsNear(float radius)
	{
		return Vector3.Distance(transform.position, PlayerController.Instance.gameObject.transform.position) < radius ? true : false;
	}
}
