/*
 * Pauses the game, opens the win screen with its animation and hides a RateTheGame object if one
 * is found. AE_ShowMoney then counts the shown reward up from zero over one unscaled second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : MonoBehaviour
{

    public Text money;
    public Animator anim;

    private int reward;
    private float money_anim_time = 1.0f;

    [ContextMenu("Show")]
    public void Show(int reward)
    {
        MainConroller.Instance.Pause();
        gameObject.SetActive(true);
        Sounder.Instance.Play("event");
        this.reward = reward;
        anim.Play("WinScreen");
        GameObject Rate = GameObject.Find("RateTheGame");
        if (Rate)
        {
            Rate.SetActive(false);
        }
    }

    public void AE_ShowMoney()
    {
        StartCoroutine("cr_MoneyTick");
    }

    IEnumerator cr_MoneyTick()
    {
        float tick_time = 0;
        int count = 0;
        while (tick_time < money_anim_time)
        {
            float part = (tick_time / money_anim_time);
            count = (int)(reward * part);
            money.text = count.ToString();
            // Unscaled time keeps the count running even when the time scale is zero.
            tick_time += Time.unscaledDeltaTime;
            yield return null;
        }
        // The last loop pass uses a fraction below 1 and truncates, so the exact reward is written
        // at the end.
        money.text = reward.ToString();
    }
}
