/*
 * Shows one stat's upgrade state: the slider fraction, the price, and an upgrade button that is
 * hidden only when the fraction is exactly 1.
 */
using UnityEngine;

using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour
{
    public Slider slider;
    public Text price_label;
    public GameObject button;

    public void SetValue(float percentage, int price)
    {
        if(percentage == 1f)
        {
            button.SetActive(false);
        }
        else
        {
            button.SetActive(true);
        }
        slider.value = percentage;
        price_label.text = price.ToString("0");
    }
}
