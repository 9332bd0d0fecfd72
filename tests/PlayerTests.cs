/*
 * Drives the player's side of the game through the GameTest harness. Each test starts a level with
 * Play, feeds scripted input through Do (taps, button clicks, axis values and waits), then reads
 * on-screen text, the player's Stats, PlayerPrefs and the Host log. Static data, PlayerPrefs and
 * Time.timeScale are checked directly, so each test relies on the harness starting from a fresh
 * state. The tests cover startup and the tutorial, then movement, stat drain, jumping, attacking,
 * eating and drinking, and finally death and the lose screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void GameStartSetsUpTheMissionThePlayerTheSpawnerAndTheTamedAllies()
    {
        // Tamed allies are saved as a comma-separated list of indices, written before Play so that
        // startup reads it. Index 1 is Ally2 here, so Ally2 starts tamed and Ally1 stays wild.
        PlayerPrefs.SetString("TamedAllies", "1,3");
        var player = Play(1);
        Assert.Equal("猎杀一头狮子", Text("MissionText"));
        Assert.Equal("已完成: 0/1", Text("MissionProgress"));
        Assert.Equal("任务: 猎杀一头狮子", Text("InfoText"));
        Assert.Equal("0", Text("Gold"));
        Assert.Equal(100, player.Stats[StatType.health]);
        Assert.Contains(Animals(), a => a.name.EndsWith("(Clone)"));
        Assert.True(Find<Ally>("Ally2").ally);
        Assert.False(Find<Ally>("Ally1").ally);
        // A normal start still leaves TutorialCompleted at 1 and the Tutorial object inactive, so
        // the tutorial is skipped.
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
        Assert.False(Host.Objects.Single(o => o.name == "Tutorial").activeSelf);
    }

    [Fact]
    public void TutorialStepsOnTapsWaitsForTheMenuButtonsAndSavesItsEnd()
    {
        // With tutorial: true the tutorial runs, and the last assert checks that finishing it
        // leaves timeScale at 1.
        Play(1, tutorial: true);
        var tutorial = Find<TutorialController>("Tutorial");
        Transform canvas = Find("Canvas").transform;
        int whale_index = Find("btnWhale").transform.GetSiblingIndex();
        // Ten taps reach the step that asks for the elephant icon. At that step btnWhale is moved
        // under the tutorial object, and a further tap does not advance the text.
        for (int i = 0; i < 10; i++) Do("tap");
        Assert.Equal("点击大象图标进入主菜单", Text("TutorialText"));
        Assert.Same(tutorial.transform, Find("btnWhale").transform.parent);
        Do("tap");
        Assert.Equal("点击大象图标进入主菜单", Text("TutorialText"));

        // Clicking the lifted button puts it back under the Canvas at its old sibling index, so
        // the menu order is unchanged.
        Do("click btnWhale");
        Assert.Same(canvas, Find("btnWhale").transform.parent);
        Assert.Equal(whale_index, Find("btnWhale").transform.GetSiblingIndex());
        // Four more taps reach the upgrades step, which lifts btnUpgrades in the same way as
        // btnWhale.
        for (int i = 0; i < 4; i++) Do("tap");
        Assert.Same(tutorial.transform, Find("btnUpgrades").transform.parent);
        Do("click btnUpgrades");
        Assert.Equal("祝好运！", Text("TutorialText"));
        Do("tap");
        // The final tap destroys the Tutorial object and saves its completion.
        Assert.Null(Find("Tutorial"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheJoystickMovesAndTurnsThePlayerAndDrivesItsSoundAndAnimator()
    {
        var player = Play(1);
        // One second of full forward axis covers about 8 units along z. While moving, the step
        // sound plays at pitch 1.5 and the animator runs at speed 1.2 with Moving set.
        Do("axis Vertical 1", "wait 1");
        Assert.InRange(player.position.z, 7.5f, 8.5f);
        Assert.False(player.step_snd.mute);
        Assert.Equal(1.5f, player.step_snd.pitch);
        Assert.True(player.anim.GetBool("Moving"));
        Assert.Equal(1.2f, player.anim.speed, 3);

        // A full horizontal axis turns the player, and one second of it ends near 90 degrees of
        // yaw.
        Do("axis Vertical 0", "axis Horizontal 1", "wait 1");
        Assert.InRange(player.transform.eulerAngles.y, 88f, 92f);
        // A short wait after both axes are released is enough to reach the stopped state: the step
        // sound is muted and the animator speed is back to 1.
        Do("axis Horizontal 0", "wait 0.1");
        Assert.True(player.step_snd.mute);
        Assert.Equal(1f, player.anim.speed);
    }

    [Fact]
    public void StatsDrainAndAnEmptyStatCostsHealthAndPanics()
    {
        var player = Play(1);
        // After 3.1 seconds of walking, energy sits between 96 and 98. Half a second of standing
        // then lets it climb above that value, while hunger has meanwhile dropped below 100.
        Do("axis Vertical 1", "wait 3.1");
        int moved = player.Stats[StatType.energy];
        Assert.InRange(moved, 96, 98);
        Do("axis Vertical 0", "wait 0.5");
        Assert.True(player.Stats[StatType.energy] > moved);
        Assert.True(player.Stats[StatType.hunger] < 100);

        // With water at 0, five seconds cost 5 health (100→95). The water indicator enters panic
        // with its LOW flag set, and the health bar fill follows as 95/100 = 0.95.
        player.Stats[StatType.water] = 0;
        Do("wait 5");
        Assert.Equal(95, player.Stats[StatType.health]);
        Assert.True(player.water_indicator.Panic);
        Assert.True(player.water_indicator.anim.GetBool("LOW"));
        Assert.Equal(0.95f, Find<Image>("HealthBarFill").fillAmount, 3);
    }

    [Fact]
    public void JumpCostsEnergyOnceUntilLandingAndCoolsItsButtonDown()
    {
        var player = Play(1);
        // Host.Click fires the button at once without a frame step. The jump takes 5 energy
        // (100→95), logs the jump sound and disables btnJump for its cooldown.
        Host.Click("btnJump");
        Assert.Equal(95, player.Stats[StatType.energy]);
        Assert.Contains("[sound] jump", Host.Log);
        Assert.False(Find<Button>("btnJump").interactable);
        Do("wait 0.3");
        Assert.Equal("Jump", player.anim.CurrentState);
        Assert.True(player.position.y > 1f);
        int energy = player.Stats[StatType.energy];
        // Jumping again while airborne costs nothing, so energy is charged once per jump until
        // landing.
        player.Jump();
        Assert.Equal(energy, player.Stats[StatType.energy]);

        // Two seconds later the player is back near y 0, the button is enabled again and the
        // Cooldown image is hidden, so the next Jump costs 5 again.
        Do("wait 2");
        Assert.InRange(player.position.y, -0.5f, 0.1f);
        Assert.True(Find<Button>("btnJump").interactable);
        Assert.False(Find<Image>("Cooldown").enabled);
        energy = player.Stats[StatType.energy];
        player.Jump();
        Assert.Equal(energy - 5, player.Stats[StatType.energy]);
    }

    [Fact]
    public void AttackHitsTheLastEnemyInRangeAndDashSpeedsForwardMotion()
    {
        var player = Play(1);
        NPCBehaviour hit = null;
        player.OnAttackEnemy += npc => hit = npc;
        // The lion is met at 5.5 and the gazelle at Meet's default distance. Only the gazelle, the
        // last one met, gets OnAttackEnemy and the 10-point hit, while the lion stays at 40.
        var first = Meet("Lion", 5.5f);
        var last = Meet("Gazelle");
        Do("click btnAttack");
        Assert.Same(last, hit);
        Assert.Equal(10, last.HP);
        Assert.Equal(40, first.HP);
        Assert.Contains("[sound] attack", Host.Log);
        Assert.False(Find<Button>("btnAttack").interactable);

        // Dash followed by one second of forward axis reaches about 15–17 units along z, against
        // about 8 for a plain walk. Energy ends between 85 and 90 after the attack, dash and walk
        // together.
        Do("click btnDash", "axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.InRange(player.position.z, 15f, 17f);
        Assert.InRange(player.Stats[StatType.energy], 85, 90);
    }

    [Fact]
    public void EatingAddsTheFoodSingleFoodLeavesEndlessWaterStays()
    {
        var player = Play(1);
        player.Stats[StatType.hunger] = 50;
        // Standing 4 units from the fruit and waiting one frame makes the eat button appear with
        // its eat sprite.
        player.transform.position = new Vector3(0, 0, 4);
        Do("wait 0.1");
        Assert.Equal("eat", Find<Image>("btnEat").sprite.name);
        Do("click btnEat");
        // The fruit adds 20 hunger (50→70) and shows a +5 health, +20 hunger popup. Because it is
        // single-use, both the fruit and its button are removed.
        Assert.Equal(70, player.Stats[StatType.hunger]);
        Assert.Null(Find("Fruit"));
        Assert.Null(Find("btnEat"));
        Assert.Contains(Host.Objects, o => o.activeInHierarchy && o.GetComponent<TextMesh>()?.text == "健康 +5 \n 饥饿 +20");

        // The water at (4,0,0) adds 30 (10→40) and switches the button to the drink sprite, and
        // the water stays in the world.
        player.Stats[StatType.water] = 10;
        player.transform.position = new Vector3(4, 0, 0);
        Do("wait 0.1", "click btnEat");
        Assert.Equal(40, player.Stats[StatType.water]);
        Assert.Equal("drink", Find<Image>("btnEat").sprite.name);

        // A puddle is drunk once: with the bush also in reach, the next Eat takes the bush.
        player.transform.position = new Vector3(-4, 0, 0);
        // The puddle adds 10 water (40→50).
        Do("wait 0.1", "click btnEat");
        Assert.Equal(50, player.Stats[StatType.water]);
        player.transform.position = new Vector3(-4, 0, -4);
        // With the puddle used up, water stays at 50 and the bush adds 10 hunger (70→80).
        Do("wait 0.1", "click btnEat");
        Assert.Equal(50, player.Stats[StatType.water]);
        Assert.Equal(80, player.Stats[StatType.hunger]);
    }

    [Fact]
    public void EndlessWaterCompletesMissionTwo()
    {
        // Level 2 is a drink mission. One drink at the endless water shows the win screen and
        // raises HigestLevel to 3.
        var player = Play(2);
        player.transform.position = new Vector3(4, 0, 0);
        Do("wait 0.1", "click btnEat");
        Assert.NotNull(Find("WinScreen"));
        Assert.Equal(3, StaticData.HigestLevel);
    }

    [Fact]
    public void ADeadAnimalIsEatenAndGoesBackToThePool()
    {
        var player = Play(1);
        int eaten = 0;
        Find<BotController>("Bots").OnEated += npc => eaten++;
        var gazelle = Meet("Gazelle");
        // Two attacks a second apart kill the gazelle at 10 damage each, which leaves its body
        // edible.
        Do("click btnAttack", "wait 1", "click btnAttack");
        Assert.True(gazelle.Dead);
        Assert.NotNull(Find("btnEat"));
        player.Stats[StatType.hunger] = 10;
        // Eating the body adds 30 hunger (10→40), deactivates it so the pool can reuse it, and
        // fires OnEated exactly once.
        Do("click btnEat");
        Assert.Equal(40, player.Stats[StatType.hunger]);
        Assert.False(gazelle.gameObject.activeSelf);
        Assert.Equal(1, eaten);
    }

    [Fact]
    public void HitsFlashAndDeathOpensTheLoseScreenPausesAndAsksForAnAd()
    {
        var player = Play(1);
        // A 10-point hit shows a DamagePopup, which is gone within half a second.
        player.TakeDamege(10);
        Assert.NotNull(Find("DamagePopup"));
        Do("wait 0.5");
        Assert.Null(Find("DamagePopup"));

        // Taking health from 5 to 0 opens the LoseScreen, sets timeScale to 0 and logs an
        // MIBEVO_Show call.
        player.Stats[StatType.health] = 5;
        player.TakeDamege(5);
        Assert.NotNull(Find("LoseScreen"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains(Host.Log, l => l.Contains("MIBEVO_Show"));
    }
}
