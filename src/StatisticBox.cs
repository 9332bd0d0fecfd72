/*
 * Fills a stats panel with the player level, the current stat values and the ally and child
 * counts. It shows a placeholder message when a count is zero, widens herd_parent by
 * herd_width_base per ally, and activates one herd or breed icon for each ally or child.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticBox : MonoBehaviour
{
	public Text level;
	public Text health;
	public Text energy;
	public Text hunger;
	public Text water;

	public GameObject[] herd;
	public GameObject[] breed;

	public RectTransform herd_parent;
	public float herd_width_base = 100;

	public Text message_herd;
	public Text message_breed;

	void Start()
	{
		Show();
	}

	public void Show()
	{
		gameObject.SetActive(true);

		level.text = "等级: " + StaticData.PlayerLevel;
		health.text = "健康: " + PlayerController.Instance.Stats[StatType.health];
		energy.text = "能量值: " +  PlayerController.Instance.Stats[StatType.energy];
		hunger.text = "饥饿: " +  PlayerController.Instance.Stats[StatType.hunger];
		water.text = "水份: " +  PlayerController.Instance.Stats[StatType.water];

		message_herd.gameObject.SetActive(StaticData.ally_info.AllyCount == 0);
		message_breed.gameObject.SetActive(StaticData.ally_info.ChildCount == 0);

		herd_parent.sizeDelta = new Vector2(herd_width_base * StaticData.ally_info.AllyCount, herd_parent.sizeDelta.y);

		// Icons are only switched on here, and a count above the array length throws.
		for (int i = 0; i < StaticData.ally_info.AllyCount; i++)
		{
			herd[i].SetActive(true);
		}

		for (int i = 0; i < StaticData.ally_info.ChildCount; i++)
		{
			breed[i].SetActive(true);
		}
	}
}
