/*
 * Drives the menu scene through scripted clicks, key presses and waits, then checks saved values,
 * loaded levels, logged output and which objects exist.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Counts the objects with exactly this name, so a copy made when a scene loads again would
    /// show as 2.
    /// </summary>
    static int Count(string name) { return Host.Objects.Count(o => o.name == name); }

    [Fact]
    public void MenuStartLoadsTheSaveOnceMakesOneAdsObjectAndHidesFreeGames()
    {
        Assert.True(PlayerPrefs.HasKey("GoldCurrent"));
        Assert.NotNull(Find("UnityCallback").GetComponent<YAdsController>());
        Assert.Null(Find("btnFreeGames"));

        // The 500 is written only to the save, yet after the return to the menu StaticData still
        // holds 0, which shows the save was not read a second time.
        PlayerPrefs.SetInt("GoldCurrent", 500);
        Do("click btnFreePlay", "click btnWin", "click btnMenuWin");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(0, StaticData.GoldCurrent);
        Assert.Equal(1, Count("UnityCallback"));
    }

    [Fact]
    public void OpenLevelsMarksTheLowerLevelsClearDataWipesTheSaveAndALevelLoadsItsMission()
    {
        // With 3 as the highest level, level 2 must show the completed art, level 3 the opened
        // art, and level 4 must not be pressable.
        StaticData.HigestLevel = 3;
        Do("click btnPlay");
        Sprite Art(int level) { return Find<Image>("Level" + level).sprite; }
        Assert.Equal("lvl_completed", Art(2).name);
        Assert.Equal("lvl_opened", Art(3).name);
        Assert.False(Find<Button>("Level4").interactable);

        Do("click btnClearData");
        Assert.False(PlayerPrefs.HasKey("GoldCurrent"));
        Do("click Level2");
        Assert.Equal(2, StaticData.MissionLevel);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void EscapeLeavesThroughTheAdsController()
    {
        Do("key Escape");
        Assert.Contains("[ads] Exit", Host.Log);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void LinksOpenTheirUrlsAndOneUrlsManagerSurvivesLoads()
    {
        var first = URLsManager.instance;
        Do("click btnRate", "click btnMoreGames");
        Assert.Contains("[url] https://example.com/african-savanna", Host.Log);
        Assert.Contains("[url] https://example.com/free-games", Host.Log);

        Do("click btnFreePlay", "click btnWin", "click btnMenuWin", "wait 0.1");
        Assert.Same(first, URLsManager.instance);
        Assert.Equal(1, Count("URLs"));
    }

    [Fact]
    public void TimedObjectsRunOnceAfterTheirDelay()
    {
        // The waits add up, so the checks run at 1.1, 2.1, 5.1 and 300.1 seconds after the menu
        // starts.
        Do("wait 1.1");
        Assert.NotNull(Find("Title"));
        Assert.Null(Find("Loading"));
        Do("wait 1");
        Assert.Equal(0, Count("Splash"));

        Do("wait 3");
        Assert.Equal(0, Count("Hint"));
        Assert.Null(Find("HintText").transform.parent);

        Do("wait 295");
        Assert.Null(Find("Title"));
        Assert.NotNull(Find("Loading"));
    }
}
