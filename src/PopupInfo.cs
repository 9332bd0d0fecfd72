/*
 * Shows a text label at full opacity for show_time seconds, then fades it out over flash_time and
 * hides the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class PopupInfo : MonoBehaviour 
{
	public Text label;
	public float show_time;
	public float flash_time;

	public void Show(string text)
	{
		gameObject.SetActive(true);
		// Stopping the running coroutine restarts the timing when Show is called again before the
		// previous fade ends.
		StopAllCoroutines();
		label.text = text;
		StartCoroutine("cr_Show");
	}

	IEnumerator cr_Show()
	{
		Color auxClr = Color.white;
		float remain_time = flash_time;
		label.color = auxClr;

		yield return new WaitForSeconds(show_time);

		// After show_time the label fades out over flash_time.
		while(remain_time > 0.0f)
		{
			yield return null;
			remain_time -= Time.deltaTime;

			auxClr.a = remain_time / flash_time;
			label.color = auxClr;
		}

		gameObject.SetActive(false);
	}
}
