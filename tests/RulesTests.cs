/*
 * Checks the rules behind progress directly: gold and leveling, upgrade prices and stat values,
 * saving through PlayerPrefs, PlayerStats clamping and its events, ally slot unlocks, the object
 * pool, critical hits and the ally popup delay. Most tests call StaticData and PlayerStats without
 * playing a level and rely on a fresh state at the start. The last three start a level because
 * they need the pool, an enemy or the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void AddGoldLevelsUpOncePerCallOnlyPastTheThreshold()
    {
        // Leveling needs more than 100 total gold at level 1. Exactly 100 keeps level 1, and one
        // more gives level 2 and subtracts 100, leaving GoldTotal at 1.
        StaticData.AddGold(100);
        Assert.Equal(1, StaticData.PlayerLevel);
        StaticData.AddGold(1);
        Assert.Equal(2, StaticData.PlayerLevel);
        Assert.Equal(1, StaticData.GoldTotal);
        // Adding 1000 makes a total of 1001, and one level-up to 3 subtracts 130, leaving 871.
        // Only one level is gained per call. GoldCurrent keeps every coin: 100 + 1 + 1000 = 1101.
        StaticData.AddGold(1000);
        Assert.Equal(3, StaticData.PlayerLevel);
        Assert.Equal(871, StaticData.GoldTotal);
        Assert.Equal(1101, StaticData.GoldCurrent);

        // At level 30 no further level is gained, but gold is still added and saved: 1101 + 50000
        // = 51101.
        StaticData.PlayerLevel = 30;
        StaticData.AddGold(50000);
        Assert.Equal(30, StaticData.PlayerLevel);
        Assert.Equal(51101, PlayerPrefs.GetInt("GoldCurrent"));
    }

    [Fact]
    public void PricesAndStatValuesFollowTheStatLevel()
    {
        // Energy at level 1 costs 200 and gives 100, and at level 10 costs 1100 and gives 280.
        // Both fit price = 100 × level + 100 and value = 100 + 20 × (level − 1).
        Assert.Equal(200, StaticData.GetUpgradePrice(StatType.energy));
        Assert.Equal(100, StaticData.GetStatValue(StatType.energy));
        StaticData.StatLevels[StatType.energy] = 10;
        Assert.Equal(1100, StaticData.GetUpgradePrice(StatType.energy));
        Assert.Equal(280, StaticData.GetStatValue(StatType.energy));
    }

    [Fact]
    public void SaveLoadAndLoadDefaultRoundTripThroughPlayerPrefs()
    {
        StaticData.GoldCurrent = 77; StaticData.GoldTotal = 12; StaticData.PlayerLevel = 6; StaticData.HigestLevel = 4;
        StaticData.TutorialCompleted = true;
        StaticData.StatLevels[StatType.water] = 3;
        StaticData.ally_info.AllyCount = 1;
        StaticData.Save();
        // LoadDefault resets the saved keys as well as memory, so GoldCurrent reads 0 from
        // PlayerPrefs and water is back at level 1.
        StaticData.LoadDefault();
        Assert.Equal(0, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.Equal(1, StaticData.StatLevels[StatType.water]);

        StaticData.GoldCurrent = 77; StaticData.PlayerLevel = 6; StaticData.TutorialCompleted = true;
        StaticData.StatLevels[StatType.water] = 3;
        StaticData.Save();
        StaticData.GoldCurrent = 0; StaticData.PlayerLevel = 1; StaticData.TutorialCompleted = false;
        StaticData.StatLevels[StatType.water] = 1;
        // Load restores what Save wrote, overwriting the changed values in memory, including the
        // TutorialCompleted flag and the stat levels.
        StaticData.Load();
        Assert.Equal(77, StaticData.GoldCurrent);
        Assert.Equal(6, StaticData.PlayerLevel);
        Assert.True(StaticData.TutorialCompleted);
        Assert.Equal(3, StaticData.StatLevels[StatType.water]);
        Assert.Equal(1, StaticData.ally_info.AllyCount);

        PlayerPrefs.DeleteAll();
        // On an empty PlayerPrefs, Load falls back to the defaults (level 1) and writes the keys
        // back.
        StaticData.Load();
        Assert.Equal(1, StaticData.PlayerLevel);
        Assert.True(PlayerPrefs.HasKey("GoldCurrent"));
    }

    [Fact]
    public void PlayerStatsClampEveryWriteAndReportTheClampedValue()
    {
        // Each stat starts at its maximum: 100, 50, 40 and 30. Writes are clamped to the range 0
        // to max, and OnValueChanged gets the clamped value: 150→100, 50−500→0, 40+1 stays 40,
        // 30−1→29, and −3→0.
        var stats = new PlayerStats(100, 50, 40, 30);
        var seen = new List<int>();
        stats.OnValueChanged += (type, value) => seen.Add(value);
        stats[StatType.health] = 150;
        stats.AddValue(StatType.energy, -500);
        stats.Incriment(StatType.hunger);
        stats.Decriment(StatType.water);
        stats.SetCurrentValue(StatType.water, -3);
        Assert.Equal(new[] { 100, 0, 40, 29, 0 }, seen);

        // Lowering the health maximum to 60 raises no event and leaves the current value at 100,
        // so setting a maximum does not re-clamp the current value.
        stats.SetMaxValue(StatType.health, 60);
        Assert.Equal(5, seen.Count);
        Assert.Equal(100, stats[StatType.health]);
    }

    [Fact]
    public void AllySlotsOpenWithThePlayerLevel()
    {
        var info = StaticData.ally_info;
        // At level 4 no ally slot is open yet, and the next ally and child slots open at 5 and 10.
        // At level 12 there is one slot of each.
        StaticData.PlayerLevel = 4;
        Assert.False(info.AllyAllowed);
        Assert.Equal(5, info.NextAllyLevel);
        Assert.Equal(10, info.NextChildLevel);
        StaticData.PlayerLevel = 12;
        Assert.Equal(1, info.AllyCapacity);
        Assert.Equal(1, info.ChildCapacity);
        Assert.True(info.ChildAllowed);
        // Filling the child slot moves NextChildLevel to 20 and writes ChildCount to PlayerPrefs
        // straight away.
        info.ChildCount = 1;
        Assert.False(info.ChildAllowed);
        Assert.Equal(20, info.NextChildLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("ChildCount"));

        // At level 30 there are three slots of each kind. With all three child slots filled,
        // NextChildLevel reads 30 and NextAllyLevel reads 35.
        StaticData.PlayerLevel = 30;
        Assert.Equal(3, info.ChildCapacity);
        Assert.Equal(3, info.AllyCapacity);
        Assert.True(info.ChildAllowed);
        info.ChildCount = 3;
        Assert.Equal(30, info.NextChildLevel);
        Assert.Equal(35, info.NextAllyLevel);
    }

    [Fact]
    public void ThePoolReusesReturnedObjectsAndGrowsByCopyingItsTemplate()
    {
        Play(1);
        var pool = Find<MonoPull>("Pool");
        var parent = Find("Popup").transform;
        int size = parent.childCount;
        // With no free object, Pop makes a new child under the template's parent, so two pops add
        // two children.
        var a = pool.Pop("Popup");
        var b = pool.Pop("Popup");
        Assert.NotSame(a, b);
        Assert.Equal(size + 2, parent.childCount);
        Assert.Same(parent, b.transform.parent);

        // Return deactivates the object and the next Pop for that key gives the same object back.
        // Return without a key also deactivates it, and an unknown key throws
        // KeyNotFoundException.
        pool.Return(a, "Popup");
        Assert.False(a.activeSelf);
        Assert.Same(a, pool.Pop("Popup"));
        pool.Return(a);
        Assert.False(a.activeSelf);
        Assert.Throws<KeyNotFoundException>(() => pool.Pop("Crocodile"));
    }

    [Fact]
    public void FromLevelTwentyOneSomeHitsDealDoubleDamage()
    {
        var player = Play(0);
        StaticData.PlayerLevel = 21;
        var damage = new List<int>();
        var lion = Meet("Lion");
        // From player level 21 each hit deals either the normal 10 or double, 20. The lion is
        // reset to 40 before every attack, and twelve tries are expected to show both outcomes.
        for (int i = 0; i < 12; i++)
        {
            lion.HP = 40;
            player.Attack();
            damage.Add(40 - lion.HP);
        }
        Assert.Contains(20, damage);
        Assert.Contains(10, damage);
        Assert.All(damage, d => Assert.True(d == 10 || d == 20));
    }

    [Fact]
    public void TheAllyLevelPopupShowsAtMostOncePerDelay()
    {
        Play(1);
        var ally = Find("Ally1").transform;
        ally.position = new Vector3(0, 0, 4);
        // Ally1 within 4 units shows the level notice once.
        Do("wait 4");
        var popup = Find<PopupInfo>("InfoPopup");
        // A leave and return within the delay does not overwrite the popup's "x". After 15 seconds
        // away, the notice is shown again.
        popup.Show("x");
        ally.position = new Vector3(0, 0, 100);
        Do("wait 0.1");
        ally.position = new Vector3(0, 0, 4);
        Do("wait 0.1");
        Assert.Equal("x", popup.label.text);
        ally.position = new Vector3(0, 0, 100);
        Do("wait 15");
        ally.position = new Vector3(0, 0, 4);
        Do("wait 0.1");
        Assert.Equal("您必须至少等级达到5才能获得新的盟友", popup.label.text);
    }
}
