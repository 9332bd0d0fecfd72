using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scenes on a fresh stand-in engine and a fresh save, and drives them with the
/// example's typed commands. Every test fails if a script exception or engine error was logged.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "savanna-test-" + Guid.NewGuid() + ".json");

    protected GameTest()
    {
        Host.Reset();
        Host.Seed(7);
        Host.SetPrefsFile(prefs);
        // Each test is a new run: the save is read again and no singleton is left from the last one.
        typeof(StaticData).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        foreach (Type type in typeof(MainConroller).Assembly.GetTypes())
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        StaticData.MissionLevel = 1;
        Scenes.Register();
        Host.Start();
        Host.Step();
    }

    public void Dispose()
    {
        File.Delete(prefs);
        Assert.Equal(new string[0], Host.Log.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")).ToArray());
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines) Commands.Execute(line);
    }

    /// <summary>From the menu into a mission; the tutorial counts as done unless asked for.</summary>
    protected static PlayerController Play(int mission, bool tutorial = false)
    {
        StaticData.TutorialCompleted = !tutorial;
        StaticData.HigestLevel = Math.Max(1, mission);
        StaticData.Save();
        Do("click btnPlay", mission == 0 ? "click btnFreePlay" : "click Level" + mission, "wait 0.1");
        return PlayerController.Instance;
    }

    /// <summary>Lets the player outlast the animals in a long wait.</summary>
    protected static PlayerController Tough(PlayerController player)
    {
        player.Stats.SetMaxValue(StatType.health, 100000);
        player.Stats[StatType.health] = 100000;
        return player;
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.1f, "expected " + expected + ", was " + actual);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }
    protected static T Find<T>(string name) { return Find(name).GetComponent<T>(); }
    protected static string Text(string name) { return Find<UnityEngine.UI.Text>(name).text; }

    protected static NPCBehaviour[] Animals()
    {
        return Host.Objects.Select(o => o.GetComponent<NPCBehaviour>()).Where(n => n != null && n.gameObject.activeInHierarchy).ToArray();
    }

    /// <summary>Waits for the spawner to bring an animal of that kind, then puts it in front of the
    /// player, in reach of its searcher.</summary>
    protected static NPCBehaviour Meet(string kind, float distance = 3f)
    {
        var player = PlayerController.Instance.transform;
        NPCBehaviour npc;
        for (int waited = 0; (npc = Animals().FirstOrDefault(n => n.name.StartsWith(kind + "(") && !n.Dead
            && Vector3.Distance(n.transform.position, player.position) > 8f)) == null; waited++)
        {
            Assert.True(waited < 120, "no " + kind + " came");
            Host.Run(1f);
        }
        npc.transform.position = player.position + player.forward * distance;
        Host.Step();
        return npc;
    }

    protected static T Field<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(name);
    }
}
