/*
 * Test button handlers that raise the player level, add 1000 gold, open the win screen with the
 * current task's reward, reset saved data and return to the menu, or refill each upgradable stat
 * to its maximum.
 */
using UnityEngine;

public class TestUI : MonoBehaviour {

    public void GetLvl()
    {
        StaticData.PlayerLevel++;
        StaticData.Save();
    }
    public void GetGold()
    {
        StaticData.AddGold(1000);
    }

    public void Win()
    {
        var win_screen = MainConroller.Instance.win_screen;
        var task_controller = MainConroller.Instance.task_controller;
        win_screen.Show(task_controller.Current_task.reward);
    }

    public void ClearData()
    {
        StaticData.LoadDefault();
        MainConroller.Instance.Menu();
    }

    public void RefreshPlayer()
    {
        PlayerController player = PlayerController.Instance;
        foreach(var v in StaticData.StatLevels.Keys)
        {
            player.Stats.SetCurrentValue(v, player.Stats.GetMaxValue(v));
        }
    }
}
