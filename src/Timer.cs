/*
 * When the mission level matches, counts down once per second on a text label, then completes the
 * current mission when the time runs out. AddTime extends the running count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Timer : MonoBehaviour 
{
	public int levelNumber;

	public Text timerText;

	public float seconds = 60;

	private float residualTime;

	private event System.Action timeRunOut;
	public event System.Action TimeRunOut
	{
		add
		{
			timeRunOut += value;
		}
		remove
		{
			timeRunOut -= value;
		}
	}

	void Start()
	{
		timerText.gameObject.SetActive(false);
		if (StaticData.MissionLevel == levelNumber)
		{
			timerText.gameObject.SetActive(true);
			timeRunOut += OnTimeRunOut;

			StartCountDown();
		}
	}

	void OnTimeRunOut()
	{
		MainConroller.Instance.task_controller.CompleteMission();
	}

	public void StartCountDown()
	{
		residualTime = seconds;
		timerText.text = residualTime.ToString();
		StartCoroutine(CountDown());
	}

	IEnumerator CountDown()
	{
		while (residualTime > 0)
		{
			// The label steps once per second; if the seconds are fractional, the loop ends once
			// residualTime drops to 0 or below, and UpdateText hides any negative value.
			yield return new WaitForSeconds(1);

			residualTime--;

			UpdateText();
		}

		timeRunOut();
	}

	private void UpdateText()
	{
		timerText.text = Mathf.Max(0, residualTime).ToString();
	}

	public void AddTime(float amountOfTime)
	{
		residualTime += amountOfTime;
	}
}
