using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Disables the button and drains the fill image from 1 to 0 over the time given to Init.
/// </summary>
public class CD_Button : MonoBehaviour
{
    public Button button;
    public Image fill;
    public void Init(float cd) { time = cd; }
    float time;

    public void StartCD()
    {
        button.interactable = false;
        fill.enabled = true;
        fill.fillAmount = 1;
        StartCoroutine("cr_Timer");
    }

    IEnumerator cr_Timer()
    {
        float t = time;
        while(t > 0)
        {
            yield return null;
            t -= Time.deltaTime;
            // With Init never called, time is 0 and the loop does not run, so the button is
            // re-enabled at once.
            fill.fillAmount = t / time;
        }

        button.interactable = true;
        fill.enabled = false;
    }
}
