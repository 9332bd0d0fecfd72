// The host's input: one typed command a line, as a person plays.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public const string Help =
        "click NAME            click the active button of that object\n" +
        "axis Horizontal|Vertical V   set the joystick axis (-1..1)\n" +
        "key NAME              press a key this frame (Escape)\n" +
        "tap                   tap the screen (the tutorial's clicker)\n" +
        "wait SECONDS          let the game run\n" +
        "screen                print what a person would see and hear\n" +
        "help, quit";

    /// <summary>Runs one command; false once the game should end.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                if (!Host.Click(arg)) Console.WriteLine("no active button " + arg);
                Host.Step();
                break;
            case "axis":
                Host.SetAxis(arg, float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "key":
                if (Enum.TryParse(arg, out KeyCode key)) { Host.PressKey(key); Host.Step(); }
                else Console.WriteLine("unknown key " + arg);
                break;
            case "tap":
                Host.Tap();
                Host.Step();
                break;
            case "wait":
                Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "screen":
                Console.Write(Screen());
                break;
            case "help":
                Console.WriteLine(Help);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command; type help");
                break;
        }
        return !Host.QuitRequested;
    }

    /// <summary>Each active UI element, then the world around the player.</summary>
    public static string Screen()
    {
        var text = new System.Text.StringBuilder("--- screen (" + (Application.loadedLevel == 0 ? "menu" : "African Savanna") + ") ---\n");
        foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy && o.transform is RectTransform))
        {
            var parts = go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go).Select(Describe).Where(s => s != null).ToArray();
            if (parts.Length > 0) text.AppendLine("  " + go.name + ": " + string.Join(" ", parts));
        }
        foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy))
            foreach (AudioSource a in go.GetComponentsInChildren<AudioSource>().Where(a => a.gameObject == go && a.enabled && a.isPlaying && !a.mute))
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0}: sound {1}, pitch {2:F2}", go.name, a.clip.name, a.pitch));
        var player = PlayerController.Instance;
        if (player != null && Application.loadedLevel == 1)
        {
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  Player at {0}, heading {1:F0}", player.position, player.transform.eulerAngles.y));
            foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy && o.name.EndsWith("Arrow")))
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} heading {1:F0}", go.name, go.transform.eulerAngles.y));
            foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy))
            {
                var food = go.GetComponent<Food>();
                if (food == null) continue;
                var npc = food as NPCBehaviour;
                text.AppendLine("  " + go.name + " at " + go.transform.position + (npc == null
                    ? ": " + food.TypeOfFood
                    : ": hp " + npc.HP + "/" + npc.max_hp + ", " + (npc.Dead ? "dead" : npc.state.ToString())));
            }
        }
        return text.ToString();
    }

    static string Describe(Component c)
    {
        if (c is Behaviour b && !b.enabled) return null;
        if (c is Text t) return "\"" + t.text + "\"";
        if (c is Button button)
        {
            var image = c.GetComponent<Image>();
            string sprite = image != null && image.sprite != null ? " " + image.sprite.name : "";
            return button.interactable ? "[button" + sprite + "]" : "[button" + sprite + ", greyed]";
        }
        if (c is Slider s) return string.Format(CultureInfo.InvariantCulture, "slider {0:F2}", s.value);
        if (c is Image i && c.GetComponent<Button>() == null && i.color.a > 0)
            return string.Format(CultureInfo.InvariantCulture, "image{0}{1} fill {2:F2}", i.sprite == null ? "" : " " + i.sprite.name, Named(i.color), i.fillAmount);
        return null;
    }

    /// <summary>Nothing for white, else the colour's name or its values.</summary>
    static string Named(Color color)
    {
        if (color.Equals(Color.white)) return "";
        if (color.Equals(Color.red)) return " red";
        if (color.Equals(Color.yellow)) return " yellow";
        if (color.Equals(Color.green)) return " green";
        return string.Format(CultureInfo.InvariantCulture, " ({0:F2}, {1:F2}, {2:F2}, {3:F2})", color.r, color.g, color.b, color.a);
    }
}
