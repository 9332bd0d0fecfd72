/*
 * Restores the herd at startup. Indices saved in PlayerPrefs under TamedAllies are tamed again,
 * babies are made from the first ChildCount allies, and both groups are laid out in rows behind
 * the player. Each ally's OnTame then rewrites the saved index list, so a later taming is
 * persisted.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Text;

public class AllyController : MonoBehaviour {

    public List<Ally> allies;
    readonly char[] separator = new char[] { ',' };

    public void Init() {
        int j = 0;

        var tamed_allies = GetTamedAlliesID();

        var player_controller = MainConroller.Instance.player;
        var player_transform = player_controller.transform;


        if (tamed_allies != null)
        {
            for (int i = 0; i < tamed_allies.Length; i++)
            {
                // Called before the OnTame handlers below are attached, so restoring saved allies
                // does not rewrite the save.
                allies[tamed_allies[i]].AddToHerd();
            }
        }

        List<Ally> babies = new List<Ally>();

        //увеличение детей
        for (int i = 0; i < StaticData.ally_info.ChildCount; i++)
        {
            babies.Add(player_controller.MakeBaby(allies[i]));
        }

        foreach (var ally in allies)
        {
            ally.OnTame += obj =>
            {
                SaveTamedAlliedID();
            };

            if (ally.ally)
            {

                // Tamed allies stand 25 units behind the player, spaced 15 apart; the first five
                // land at side offsets -30, -15, 0, 15 and 30.
                ally.transform.position = player_transform.position + player_transform.forward * -25 +
                player_transform.right * (++j - 3) * 15;
            }
        }

        j = 0;

        foreach (var baby in babies)
        {
            // Babies go 50 units back, at side offsets 0, 10 and 20.
            baby.transform.position = player_transform.position + player_transform.forward * -50 +
                player_transform.right * (++j - 1) * 10;
        }
    }

    int[] GetTamedAlliesID() {
        var data = PlayerPrefs.GetString("TamedAllies", string.Empty);
        if (data == string.Empty)
        {
            return null;
        }

        var str_ids = data.Split(separator);

        // For example, "0,2" yields indices 0 and 2 into allies.
        return str_ids
            .Select(x => int.Parse(x))
            .ToArray();
    }

    void SaveTamedAlliedID() {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < allies.Count; i++)
        {
            if (allies[i].ally)
            {
                // Appends the index and then a comma, so allies 0 and 2 give "0,2,", which is
                // trimmed to "0,2" below.
                sb.Append(i);
                sb.Append(separator);
            }
        }
        //срезаем запятую с конца
        sb.Remove(sb.Length - 1, 1);
        PlayerPrefs.SetString("TamedAllies", sb.ToString());

    }
    [ContextMenu("ClearAllyData")]
    public void ClearAllyData() {
        PlayerPrefs.SetString("TamedAllies", string.Empty);
        PlayerPrefs.SetInt("ChildCount", 0);
        PlayerPrefs.SetInt("AllyCount", 0);
    }
    [ContextMenu("MaxAllies")]
    public void MaxAllies() {
        PlayerPrefs.SetString("TamedAllies", "0,1,2,3,4");
        PlayerPrefs.SetInt("ChildCount", 3);
        PlayerPrefs.SetInt("AllyCount", 5);
    }
}
