/*
 * Shows a mission's task text and a progress label. SetProgress fills the label as now/req after a
 * fixed prefix, and HideProgress empties it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionBox : MonoBehaviour
{
	public Text task;
	public Text progress;

	public void SetText (string text)
	{
		task.text = text;
	}

	public void SetProgress (int now, int req)
	{
		progress.text = string.Format("已完成: {0}/{1}", now.ToString(), req.ToString());
	}

	public void HideProgress ()
	{
		progress.text = string.Empty;
	}
}
