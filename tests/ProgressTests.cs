/*
 * Covers mission progress and the screens around it: kill, zone-kill, reach, eat, timer and boss
 * missions, the win and lose screens, upgrades, the statistics panel, the Sounder and the debug
 * panel. Each test starts a level with Play and forces the outcome directly, by calling
 * TakeDamage, moving the player or clicking debug buttons. Results are read from UI text,
 * StaticData and PlayerPrefs. When a mission completes, its progress text updates, the level and
 * gold are saved, and the win screen appears and pauses time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
    [Fact]
    public void AKillMissionCountsAndItsCompletionPaysRaisesTheLevelAndShowsTheWinScreen()
    {
        Play(1);
        var lion = Meet("Lion");
        // A 40-point hit kills the level-1 lion and finishes the 1/1 mission. Gold reaches 140,
        // which is the kill reward plus the 100 that the win screen counts up to. HigestLevel
        // becomes 2 and is saved, and a GMHZ_Show call is logged.
        lion.TakeDamage(40);
        Assert.Equal("已完成: 1/1", Text("MissionProgress"));
        Assert.Equal(2, StaticData.HigestLevel);
        Assert.Equal(140, StaticData.GoldCurrent);
        Assert.Equal(2, PlayerPrefs.GetInt("HigestLevel"));
        Assert.NotNull(Find("WinScreen"));
        Assert.Contains(Host.Log, l => l.Contains("GMHZ_Show"));
    }

    [Fact]
    public void ZoneKillsCountOnlyInsideTheZoneWhileTheArrowShowsTheWay()
    {
        var player = Tough(Play(5));
        // Away from the zone the arrow is shown and a zebra kill does not count toward the
        // mission.
        Do("wait 0.6");
        Assert.NotNull(Find("Arrow"));
        Meet("Zebra").TakeDamage(30);
        Assert.Equal("已完成: 0/2", Text("MissionProgress"));

        // At (80,0,80) the player is inside the zone: the arrow is removed and the next zebra kill
        // counts as 1/2.
        player.transform.position = new Vector3(80, 0, 80);
        Do("wait 0.6");
        Assert.Null(Find("Arrow"));
        Meet("Zebra").TakeDamage(30);
        Assert.Equal("已完成: 1/2", Text("MissionProgress"));
    }

    [Fact]
    public void AReachMissionCompletesInItsZoneFromTheLevelsStartPosition()
    {
        var player = Play(3);
        // A reach mission starts the player near (40,0,40) with empty progress text. Standing at
        // (75,0,80), inside the Oasis, completes it after one frame.
        Near(new Vector3(40, 0, 40), player.position);
        Assert.Equal("", Text("MissionProgress"));
        Assert.NotNull(Find("Oasis"));
        player.transform.position = new Vector3(75, 0, 80);
        Do("wait 0.1");
        Assert.NotNull(Find("WinScreen"));
    }

    [Fact]
    public void EatingAQuestItemCompletesAnEatMissionOnItsOwnLevel()
    {
        var player = Play(4);
        Assert.NotNull(Find("Level4Sign"));
        // Level 4 shows Level4Sign and places a quest item 4 units ahead. Eating that item
        // completes the 1/1 eat mission.
        player.transform.position = new Vector3(0, 0, 4);
        Do("wait 0.1", "click btnEat");
        Assert.Equal("已完成: 1/1", Text("MissionProgress"));
        Assert.NotNull(Find("WinScreen"));
    }

    [Fact]
    public void TheWinScreenPausesCountsTheMoneyAndLeadsOn()
    {
        Play(1);
        Meet("Lion").TakeDamage(40);
        // The win screen sets timeScale to 0, plays the event sound and shows no rating prompt.
        Assert.Equal(0f, Time.timeScale);
        Assert.Null(Find("RateTheGame"));
        Assert.Contains("[sound] event", Host.Log);
        // WinMoney counts up over time: it is partway at 0.7 seconds and reaches the full 100
        // after about 1.7 seconds.
        Do("wait 0.7");
        Assert.InRange(int.Parse(Text("WinMoney")), 1, 99);
        Do("wait 1");
        Assert.Equal("100", Text("WinMoney"));

        // btnNext moves to mission level 2 and resumes time. Restarting from the win screen
        // reloads that same mission, and btnMenuWin loads scene 0.
        Do("click btnNext", "wait 0.1");
        Assert.Equal(2, StaticData.MissionLevel);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("找到湖水并喝水", Text("MissionText"));
        Do("click btnWin", "click btnRestartWin", "wait 0.1");
        Assert.Equal("找到湖水并喝水", Text("MissionText"));
        Do("click btnWin", "click btnMenuWin");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void LoadLastFromTheLoseScreenPlaysTheHighestLevel()
    {
        var player = Play(2);
        StaticData.HigestLevel = 5;
        player.TakeDamege(100);
        // btnLoadLast plays HigestLevel rather than the current mission, here jumping from 2 to 5
        // with time resumed.
        Do("click btnLoadLast", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(5, StaticData.MissionLevel);
        Assert.Equal("在绿洲猎杀两匹斑马", Text("MissionText"));
    }

    [Fact]
    public void UpgradesBuyWithGoldRaiseTheStatAndStopAtLevelTen()
    {
        var player = Play(1);
        // With 1300 gold and health at level 1, the health upgrade costs 200 and its slider shows
        // 1/10, while Crit still has the locked sprite.
        StaticData.GoldCurrent = 1300;
        Do("click btnUpgrades");
        Assert.Equal("1300", Text("UpgradeGold"));
        Assert.Equal("200", Text("PriceHealth"));
        Assert.Equal(0.1f, Find("UpHealth").GetComponent<UpgradeItem>().slider.value);
        Assert.Equal("crit_locked", Find<Image>("Crit").sprite.name);

        player.Stats[StatType.health] = 50;
        // Buying health costs 200 and raises the maximum to 120. It also sets current health to
        // 120 from 50, not just the cap. HealthLevel 2 is saved and the next price becomes 300.
        Do("click btnUpHealth");
        Assert.Equal(1100, StaticData.GoldCurrent);
        Assert.Equal(120, player.Stats[StatType.health]);
        Assert.Equal(120, player.Stats.GetMaxValue(StatType.health));
        Assert.Equal(2, PlayerPrefs.GetInt("HealthLevel"));
        Assert.Equal("300", Text("PriceHealth"));

        // Taking water from level 9 to 10 costs 100 × 9 + 100 = 1000, leaving 100 gold, and
        // removes its button because level 10 is the last. Energy then costs 200, which is more
        // than the 100 left, so its level stays 1.
        StaticData.StatLevels[StatType.water] = 9;
        Do("click btnUpWater");
        Assert.Equal(100, StaticData.GoldCurrent);
        Assert.Null(Find("btnUpWater"));
        Do("click btnUpEnergy");
        Assert.Equal(1, StaticData.StatLevels[StatType.energy]);
    }

    [Fact]
    public void StatisticsShowTheLevelStatsAndTheHerd()
    {
        Play(1);
        // The stats panel opened by btnWhale shows level and health, and shows NoHerd while there
        // are no allies.
        Do("click btnWhale");
        Assert.Equal("等级: 1", Text("StatLevel"));
        Assert.Equal("健康: 100", Text("StatHealth"));
        Assert.NotNull(Find("NoHerd"));
        Assert.Null(Find("HerdSlot0"));

        StaticData.ally_info.AllyCount = 2;
        StaticData.ally_info.ChildCount = 1;
        // The panel is filled when it opens, so it is closed and reopened after ally_info changes.
        // Two allies give HerdSlot0 and HerdSlot1, one child gives BreedSlot0, and the Herd row
        // widens to 200, which is 100 per slot.
        Do("click btnCloseStats", "click btnWhale");
        Assert.Null(Find("NoHerd"));
        Assert.Null(Find("NoBreed"));
        Assert.NotNull(Find("HerdSlot1"));
        Assert.Null(Find("HerdSlot2"));
        Assert.NotNull(Find("BreedSlot0"));
        Assert.Equal(200f, ((RectTransform)Find("Herd").transform).sizeDelta.x);
    }

    [Fact]
    public void TheTimerLevelRunsAtNightAndItsRunOutCompletesTheMission()
    {
        // Level 6 is a night level with a 60-second timer: a night skybox, the sun at 0.25, no
        // fog, and no sign, boss or arrow.
        Tough(Play(6));
        Assert.Equal("60", Text("TimerText"));
        Assert.Equal("NightSky", RenderSettings.skybox.name);
        Assert.Equal(0.25f, Find<Light>("Sun").intensity);
        Assert.False(RenderSettings.fog);
        Assert.Null(Find("Level4Sign"));
        Assert.Null(Find("Boss"));
        Assert.Null(Find("Arrow"));
        // The timer text drops by one each second, and when it reaches 0 the mission completes.
        Do("wait 1");
        Assert.Equal("59", Text("TimerText"));
        Do("wait 59");
        Assert.Equal("0", Text("TimerText"));
        Assert.NotNull(Find("WinScreen"));
    }

    [Fact]
    public void TheConfinedBotStaysPutUntilThePlayerComesAndItsDeathCompletesTheMission()
    {
        var player = Play(7);
        Assert.Equal("DaySky", RenderSettings.skybox.name);
        var boss = Find<NPCBehaviour>("Boss");
        // After 5 seconds with the player far away, the level-7 boss is still at (150,0,150) and
        // the Elder is still near (-30,0,-30).
        Do("wait 5");
        Near(new Vector3(150, 0, 150), boss.transform.position);
        var elder = Find("Elder");
        Near(new Vector3(-30, 0, -30), elder.transform.position);

        // At (100,0,100) the player is close enough to free the boss, and killing it with 60
        // damage shows the win screen.
        player.transform.position = new Vector3(100, 0, 100);
        Do("wait 2");
        Assert.True(Vector3.Distance(new Vector3(150, 0, 150), boss.transform.position) > 0.1f);
        boss.TakeDamage(60);
        Do("wait 0.1");
        Assert.NotNull(Find("WinScreen"));
    }

    [Fact]
    public void TheSounderPlaysClipsByNameOnItsSources()
    {
        Play(1);
        // The Sounder has five child sources. A button click logs BtnDown last and plays that clip
        // by name.
        Assert.Equal(5, Find("Sounder").transform.childCount);
        Do("click btnSound");
        Assert.Equal("[sound] BtnDown", Host.Log.Last());
        Assert.True(Sounder.Instance.IsPlaying("BtnDown"));
    }

    [Fact]
    public void TheDebugPanelChangesTheSave()
    {
        var player = Play(1);
        // btnGetLvl adds one saved player level, btnRefresh refills the stats, btnGetGold adds
        // 1000 gold and btnWin forces a win.
        Do("click btnGetLvl");
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerLevel"));
        player.Stats[StatType.water] = 3;
        Do("click btnRefresh");
        Assert.Equal(100, player.Stats[StatType.water]);
        Do("click btnGetGold");
        Assert.Equal("1000", Text("Gold"));
        Do("click btnWin", "wait 2");
        Assert.Equal("100", Text("WinMoney"));
        // btnDebugClear wipes the save, loads scene 0 and resets PlayerLevel to 1.
        Do("click btnDebugClear");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(0, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.Equal(1, StaticData.PlayerLevel);
    }
}
