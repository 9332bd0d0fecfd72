/*
 * Checks the world around the player: animal behaviour and death, the spawner that keeps pooled
 * animals near the player, kill rewards, taming and breeding allies, spawn zones, the radar, the
 * zone helper and several older helper scripts. Tests move objects by setting transform positions,
 * then wait so that the following frames can react. Some read private fields through Field to
 * check internal targets and lists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// Joins the text of every active TextMesh, so floating damage and reward numbers can be found
    /// by substring.
    /// </summary>
    static string Popups() { return string.Join("|", Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<TextMesh>()).Where(t => t != null).Select(t => t.text)); }

    [Fact]
    public void AnimalsFleeOrAttackAndDieIntoFood()
    {
        // Level 0 has no mission. After six seconds the free animals include both walking and idle
        // ones.
        var player = Play(0);
        Do("wait 6");
        Assert.Contains(Animals(), a => a.state == NPCBehaviour.States.Walk);
        Assert.Contains(Animals(), a => a.state == NPCBehaviour.States.Idle);
        // A zebra met up close switches to Panic within 1.2 seconds.
        var zebra = Meet("Zebra");
        Do("wait 1.2");
        Assert.Equal(NPCBehaviour.States.Panic, zebra.state);

        // A lion met up close turns aggressive. Its hits cost health in steps of 10, and one to
        // three of them land in four seconds.
        var lion = Meet("Lion");
        Do("wait 4");
        Assert.Equal(NPCBehaviour.States.Agressive, lion.state);
        int lost = 100 - player.Stats[StatType.health];
        Assert.Equal(0, lost % 10);
        Assert.InRange(lost, 10, 30);

        // The lion is placed 3 units in front so the attack lands: 40→30 HP, the indicator shows
        // 30/40 = 0.75, and a -10 popup and the hit sound appear.
        lion.transform.position = player.position + player.transform.forward * 3f;
        Do("click btnAttack");
        Assert.Equal(30, lion.HP);
        Assert.Equal(0.75f, lion.indicator.value);
        Assert.Contains("-10", Popups());
        Assert.Contains("[sound] hit", Host.Log);

        // The last 30 damage kills the lion. Within half a second it plays Death, its bar fades to
        // zero alpha and it becomes Food.
        lion.TakeDamage(30);
        Do("wait 0.5");
        Assert.Equal("Death", lion.anim.CurrentState);
        Assert.True(lion.indicator.sr_fill.color.a <= 0f);
        Assert.Equal(InterractableType.Food, lion.interractale_type);
    }

    [Fact]
    public void TheSpawnerKeepsItsAnimalsOnTheGroundAroundThePlayer()
    {
        var player = Tough(Play(1));
        var bots = Find<BotController>("Bots");
        int spawned = 0, inited = 0;
        bots.OnSpawn += npc => spawned++;
        bots.OnInit += npc => inited++;
        // After 12 seconds the spawner holds six pooled clones within 70 units of the player, all
        // at height 0.
        Do("wait 12");
        var first = Animals().Where(a => a.name.EndsWith("(Clone)")).ToArray();
        Assert.Equal(6, first.Length);
        Assert.All(first, a => Assert.InRange(Vector3.Distance(a.transform.position, player.position), 0f, 70f));
        Assert.All(first, a => Assert.Equal(0f, a.transform.position.y));

        // objects_spawned is private, and each entry's obj field holds its GameObject. Two of them
        // are moved 300 units away and are recycled back near the player within two seconds.
        var spawned_list = Field<System.Collections.IList>(bots, "objects_spawned");
        foreach (int i in new[] { 0, 1 }) Field<GameObject>(spawned_list[i], "obj").transform.position = player.position + new Vector3(300, 0, 0);
        Do("wait 2");
        Assert.DoesNotContain(Animals(), a => Vector3.Distance(a.transform.position, player.position) > 100f);

        // After the player moves to x 990, all six clones reappear between x 900 and 1000. OnSpawn
        // fires at least six times and OnInit fewer, so not every spawn reinitialises its animal.
        player.transform.position = new Vector3(990, 0, 0);
        Do("wait 30");
        var now = Animals().Where(a => a.name.EndsWith("(Clone)")).ToArray();
        Assert.Equal(6, now.Length);
        Assert.All(now, a => Assert.InRange(a.transform.position.x, 900f, 1000f));
        Assert.True(spawned >= 6);
        Assert.True(inited < spawned);
    }

    [Fact]
    public void AKillPaysItsRewardAndLevelsUp()
    {
        var player = Play(1);
        // With GoldTotal at 90, the gazelle's 20 reward passes the 100 threshold. The kill
        // therefore gives level 2, the level-up text and the event sound.
        StaticData.GoldTotal = 90;
        var gazelle = Meet("Gazelle");
        Do("click btnAttack", "wait 1", "click btnAttack");
        Assert.Equal("20", Text("Gold"));
        Assert.Equal(2, StaticData.PlayerLevel);
        Assert.Equal("升级!", Text("InfoText"));
        Assert.Contains("[sound] event", Host.Log);
        // The reward popup is yellow, with its alpha ignored because it fades, and floats about 8
        // units ahead of the player.
        var reward = Host.Objects.Select(o => o.GetComponent<InGamePopup>()).First(p => p != null && p.text.text == "+20");
        Assert.Equal(Color.yellow, reward.text.color.WithAlpha(1f));
        Assert.InRange(reward.transform.position.z - player.position.z, 7f, 9f);
    }

    [Fact]
    public void AlliesAreTamedBredFollowFightAndComeBackBehindThePlayer()
    {
        var player = Play(1);
        var ally1 = Find<Ally>("Ally1");
        // Below level 5, an ally in reach only shows the level notice and no button.
        ally1.transform.position = new Vector3(0, 0, 4);
        Do("wait 0.1");
        Assert.Equal("您必须至少等级达到5才能获得新的盟友", Text("InfoText"));
        Assert.Null(Find("btnAlly"));

        // At level 10 the close Ally2 offers the ally button, and taming it saves its index as
        // "1".
        StaticData.PlayerLevel = 10;
        ally1.transform.position = new Vector3(0, 0, 100);
        var ally2 = Find<Ally>("Ally2");
        ally2.transform.position = new Vector3(3, 0, 0);
        Do("wait 0.1");
        Assert.Equal("ally", Find<Image>("btnAlly").sprite.name);
        Do("click btnAlly");
        Assert.True(ally2.ally);
        Assert.Equal("1", PlayerPrefs.GetString("TamedAllies"));

        // Walking away and coming back lets the button appear again, and pressing it for an ally
        // that is already tamed breeds a half-scale Child.
        ally2.transform.position = new Vector3(100, 0, 0);
        Do("wait 0.1");
        ally2.transform.position = new Vector3(3, 0, 0);
        Do("wait 0.1", "click btnAlly");
        var child = Find("Child");
        Assert.Equal(0.5f, child.transform.localScale.x);
        Assert.Equal(1, StaticData.ally_info.ChildCount);

        // The attack on the gazelle is joined by the allies, so after 3 seconds its HP is below
        // the 10 that a single hit leaves.
        var gazelle = Meet("Gazelle");
        Do("click btnAttack", "wait 3");
        Assert.True(gazelle.HP < 10);

        // A tamed ally left 60 units behind has moved back toward the player within 5 seconds.
        ally2.transform.position = new Vector3(0, 0, -60);
        Do("wait 5");
        Assert.True(ally2.transform.position.z > -55f);

        // After a restart, Ally2 is still tamed and starts near (-30,0,-25), and the Child starts
        // near (0,0,-50).
        Do("click btnWin", "click btnRestartWin", "wait 0.1");
        Assert.True(Find<Ally>("Ally2").ally);
        Near(new Vector3(-30, 0, -25), Find("Ally2").transform.position);
        Near(new Vector3(0, 0, -50), Find("Child").transform.position);
    }

    [Fact]
    public void ASpawnZoneDropsToTheGroundAndFillsWhileThePlayerIsInside()
    {
        var player = Play(1);
        // btnAttachZone drops the SpawnZone onto the ground near (60,0,-60).
        Do("click btnAttachZone");
        Near(new Vector3(60, 0, -60), Find("SpawnZone").transform.position);

        // With the player inside, three berries are activated within 10 units of the centre.
        // Leaving the zone deactivates them all.
        player.transform.position = new Vector3(60, 0, -55);
        Do("wait 0.1");
        var berries = Host.Objects.Where(o => o.name.StartsWith("Berry(") && o.activeSelf).ToArray();
        Assert.Equal(3, berries.Length);
        Assert.All(berries, b => Assert.InRange(Vector3.Distance(b.transform.position, new Vector3(60, 0, -60)), 0f, 10f));

        player.transform.position = Vector3.zero;
        Do("wait 0.1");
        Assert.All(berries, b => Assert.False(b.activeSelf));
    }

    [Fact]
    public void TheRadarShowsNearbyAnimalsByDangerTurnedWithThePlayer()
    {
        var player = Play(1);
        Do("wait 12", "axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "wait 0.1");
        var animals = Find("Pool").GetComponentsInChildren<NPCBehaviour>();
        var radar = Find("Radar").transform;
        // The radar rotates with the player's yaw.
        Assert.InRange(radar.eulerAngles.z, player.transform.eulerAngles.y - 1f, player.transform.eulerAngles.y + 1f);
        for (int i = 0; i < animals.Length; i++)
        {
            Vector3 d = animals[i].transform.position - player.position;
            // Each blip sits at the animal's ground offset (x, z). It is transparent at a squared
            // distance of 4950 or more, about 70 units. Otherwise it is green for harmless
            // animals, red for aggressive ones and yellow for the rest.
            Color expected = d.sqrMagnitude >= 4950f ? new Color(1, 1, 1, 0)
                : animals[i].damage == 0 ? Color.green : animals[i].agressive ? Color.red : Color.yellow;
            Assert.Equal(expected, Find<Image>("Blip" + i).color);
            Near(new Vector3(d.x, d.z, 0), Find("Blip" + i).transform.localPosition);
        }
    }

    [Fact]
    public void TheZoneHelperSetsItsMissionsAimsItsArrowAndReportsTheZone()
    {
        var player = Play(1);
        var aux = Find<TaskAuxScript>("TaskAux");
        int reached = 0;
        aux.OnZoneReached += () => reached++;
        // Mission 1 sets a zone with radius 5, which the debug log places at (30,0,0). The arrow
        // is tilted 60 degrees and points roughly along +x.
        Do("click btnAuxMission1", "wait 0.1");
        Assert.False(aux.correct_zone);
        Assert.Equal(5f, aux.GetComponent<SphereCollider>().radius);
        Vector3 arrow = aux.arrow.eulerAngles;
        Assert.Equal(60f, arrow.x, 2);
        Assert.InRange(arrow.y, 80f, 100f);

        // At (27,0,0) the player is inside the radius of 5, so correct_zone is set and
        // OnZoneReached fires once.
        player.transform.position = new Vector3(27, 0, 0);
        Do("wait 0.1");
        Assert.True(aux.correct_zone);
        Assert.Equal(1, reached);

        // Mission 0 turns off the collider and the arrow, and mission 1 turns the arrow back on.
        Do("click btnAuxMission0");
        Assert.False(aux.GetComponent<SphereCollider>().enabled);
        Assert.False(aux.arrow.gameObject.activeSelf);
        Do("click btnAuxMission1");
        Assert.True(aux.arrow.gameObject.activeSelf);
        Do("click btnAuxDebug");
        Assert.Contains("ID: 1, Position: (30.0, 0.0, 0.0), Radius: 5, Special: waterhole", Host.Log);
    }

    [Fact]
    public void OlderHelpersPickEnemiesRefillBarrelsHideTheRecruitButtonAndFlipCoins()
    {
        Tough(Play(1));
        var horse = Find<allyScript>("Horse");
        var elder = Find<NPCBehaviour>("Elder");
        // Raising the Elder's threshold lets it move like any other animal. The horse takes it as
        // enemy at 3 units and drops it when it is far away.
        Find<NPCDontMove>("Elder").canMoveWhenPlayerCloserThan = 1000;
        elder.transform.position = horse.transform.position + new Vector3(3, 0, 0);
        Do("wait 0.1");
        Assert.Same(elder.gameObject, Field<GameObject>(horse, "enemy"));
        elder.transform.position = new Vector3(200, 0, 200);
        Do("wait 0.1");
        Assert.Null(Field<GameObject>(horse, "enemy"));
        // Ally1 touching the horse sends it off past x -15.
        Find("Ally1").transform.position = horse.transform.position + new Vector3(1, 0, 0);
        Do("wait 0.1");
        Assert.True(horse.transform.position.x < -15f);

        // A used barrel hides its mesh and is untagged, then after 30 seconds its collider is back
        // and it is tagged water again.
        Do("click btnBarrel");
        var barrel = Find("Barrel");
        Assert.False(barrel.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("Untagged", barrel.tag);
        Do("wait 30.1");
        Assert.True(barrel.GetComponent<Collider>().enabled);
        Assert.Equal("water", barrel.tag);

        // The recruit button is removed once the ally has visited the Recruiter and walked away.
        var ally = Find("Ally1");
        ally.transform.position = Find("Recruiter").transform.position;
        Do("wait 0.1");
        ally.transform.position = new Vector3(0, 0, 300);
        Do("wait 0.1");
        Assert.Null(Find("btnGetAlly"));

        // After Host.Seed(1), FlipCoin matches whether System.Random(1).NextDouble() is above 0.5.
        Host.Seed(1);
        float first = (float)new System.Random(1).NextDouble();
        Assert.Equal(first > 0.5f, Lib.RND.FlipCoin());
    }
}

static class ColorExtensions
{
    /// <summary>
    /// Color is a struct, so this returns a changed copy with the new alpha and leaves the caller's
    /// value alone.
    /// </summary>
    public static Color WithAlpha(this Color c, float a) { c.a = a; return c; }
}
