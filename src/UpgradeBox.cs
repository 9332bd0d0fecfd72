/*
 * Fills the upgrade panel with current gold, one UpgradeItem per stat showing its level as a
 * slider fraction with its price, and a crit icon. IncreaseStat spends gold on one level, notifies
 * the player, saves and redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UpgradeBox : MonoBehaviour
{
    public UpgradeItem health;
    public UpgradeItem energy;
    public UpgradeItem hunger;
    public UpgradeItem water;

    [Space(5)]
    public Text gold;
    public Image crit;

    [Space(5)]
    public Sprite crit_locked;
    public Sprite crit_unlocked;

    private Dictionary<StatType, UpgradeItem> items;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        items = new Dictionary<StatType, UpgradeItem>();
        items.Add(StatType.health, health);
        items.Add(StatType.energy, energy);
        items.Add(StatType.hunger, hunger);
        items.Add(StatType.water, water);
        Show();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        gold.text = StaticData.GoldCurrent.ToString();

        foreach (var up in items)
        {
            // Levels are read as tenths, so level 4 shows as 0.4 and level 10 fills the slider.
            var percentage = StaticData.StatLevels[up.Key] / 10f;
            up.Value.SetValue(percentage, StaticData.GetUpgradePrice(up.Key));
        }
        // The crit icon switches to unlocked from player level 21.
        crit.sprite = (StaticData.PlayerLevel >= 21) ? crit_unlocked : crit_locked;
    }

    /// <summary>
    /// s_type is cast to StatType. When gold is below the price, nothing changes.
    /// </summary>
    public void IncreaseStat(int s_type)
    {
        if(StaticData.GoldCurrent < StaticData.GetUpgradePrice((StatType)s_type))
        {
            return;
        }
        StaticData.GoldCurrent -= StaticData.GetUpgradePrice((StatType)s_type);
        StaticData.StatLevels[(StatType)s_type]++;
        PlayerController.Instance.StatIncreased((StatType)s_type);
        StaticData.Save();
        Show();
    }
}
