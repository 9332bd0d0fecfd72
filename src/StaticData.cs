/*
 * Holds the game's global progress in static fields and persists it through PlayerPrefs. Init
 * builds the stat tables and the audio map, then loads saved values or defaults, and runs only
 * once. Save and Load read ally_info and StatLevels, so they need Init first. AddGold raises the
 * player level by consuming the current threshold from GoldTotal.
 */
using UnityEngine;

using System.Collections.Generic;

public class StaticData
{
	public static int GoldTotal;
	/// <summary>
	/// This starting value is replaced by Load or LoadDefault once Init runs.
	/// </summary>
	public static int GoldCurrent = 1000;
	public static int PlayerLevel = 1;
	/// <summary>
	/// Gold needed to pass each level, indexed by PlayerLevel - 1; GoldTotal holds progress within
	/// the current level rather than lifetime gold.
	/// </summary>
	public static int[] GoldToLevel = new int[] 
	{
		100,
		130,
		156,
		187,
		225,
		270,
		323,
		388,
		466,
		559,
		671,
		805,
		966,
		1159,
		1391,
		1669,
		2003,
		2403,
		2884,
		3461,
		4153,
		4984,
		7177,
		8612,
		10335,
		12402,
		14882,
		17858,
		21430
	};
	public static int MissionLevel = 1;
	public static int HigestLevel = 1;

	public static bool TutorialCompleted = false;

	public static Dictionary<StatType, int> StatLevels;
	public static Dictionary<StatType, int[]> StatUpgradePrices;

	public static Dictionary<string, AudioClip> Audio;
	public static AllyInfo ally_info;

	private static bool loaded = false;
	
	public static void AddGold(int value)
	{
		GoldTotal += value;
		GoldCurrent += value;
		
		// PlayerLevel indexes GoldToLevel from 1; the last level has no threshold left.
		if (PlayerLevel <= GoldToLevel.Length && GoldTotal > GoldToLevel[PlayerLevel - 1])
		{
			// At most one level is gained per call. Example: at level 1 with GoldTotal 90, adding
			// 20 makes 110 > 100, so GoldTotal becomes 10 and the level becomes 2.
			GoldTotal -= GoldToLevel[PlayerLevel - 1];
			PlayerLevel++;
		}

		Save();
	}

	public static void Init()
	{
		if (loaded) return;

		ally_info = new AllyInfo();

		StatLevels = new Dictionary<StatType, int>();

		StatLevels.Add(StatType.health, 1);
		StatLevels.Add(StatType.energy, 1);
		StatLevels.Add(StatType.hunger, 1);
		StatLevels.Add(StatType.water, 1);

		StatUpgradePrices = new Dictionary<StatType, int[]>();

		StatUpgradePrices.Add(StatType.health,
			new int[] { 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100 });

		StatUpgradePrices.Add(StatType.energy,
			new int[] { 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100 });

		StatUpgradePrices.Add(StatType.hunger,
			new int[] { 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100 });

		StatUpgradePrices.Add(StatType.water,
			new int[] { 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100 });

		InitAudio();

		// Load runs after the dictionaries exist because it writes into StatLevels and ally_info.
		Load();

		loaded = true;
	}

	public static int GetUpgradePrice(StatType type)
	{
		// Level n reads price n-1, so at level 1 health costs 200.
		return StatUpgradePrices[type][StatLevels[type]-1];
	}

	public static int GetStatValue(StatType type)
	{
		// Example: level 1 gives 100 and level 3 gives 140.
		return 80 + StatLevels[type] * 20;
	}
	
	private static void InitAudio()
	{
		Audio = new Dictionary<string, AudioClip>();

		string audio_folder = "sound";

		AudioClip[] clips = Resources.LoadAll<AudioClip>(audio_folder);

		foreach (AudioClip clip in clips)
		{
			// Clips are keyed by asset name; Add throws if two clips share a name.
			Audio.Add(clip.name, clip);
		}
	}
	
	public static void Save()
	{
		PlayerPrefs.SetInt("GoldCurrent", GoldCurrent);
		PlayerPrefs.SetInt("GoldTotal", GoldTotal);
		PlayerPrefs.SetInt("PlayerLevel", PlayerLevel);
		PlayerPrefs.SetInt("HigestLevel", HigestLevel);
		PlayerPrefs.SetInt("TutorialCompleted", TutorialCompleted ? 1 : 0);

		PlayerPrefs.SetInt("ChildCount", ally_info.ChildCount);
		PlayerPrefs.SetInt("AllyCount", ally_info.AllyCount);

		PlayerPrefs.SetInt("HealthLevel", StatLevels[StatType.health]);
		PlayerPrefs.SetInt("EnergyLevel", StatLevels[StatType.energy]);
		PlayerPrefs.SetInt("HungerLevel", StatLevels[StatType.hunger]);
		PlayerPrefs.SetInt("WaterLevel", StatLevels[StatType.water]);
		PlayerPrefs.Save();
	}
	
	public static void Load()
	{
		// GoldCurrent marks whether anything was saved; without it, defaults are written and
		// saved.
		if (!PlayerPrefs.HasKey("GoldCurrent"))
		{
			LoadDefault();
			return;
		}

		GoldCurrent = PlayerPrefs.GetInt("GoldCurrent");
		GoldTotal = PlayerPrefs.GetInt("GoldTotal");
		PlayerLevel = PlayerPrefs.GetInt("PlayerLevel");
		HigestLevel = PlayerPrefs.GetInt("HigestLevel");
		TutorialCompleted = PlayerPrefs.GetInt("TutorialCompleted") == 1;
		
		// Goes through Init rather than the properties, which would call Save partway through
		// loading.
		ally_info.Init(PlayerPrefs.GetInt("AllyCount", 0), PlayerPrefs.GetInt("ChildCount", 0));

		StatLevels[StatType.health] = PlayerPrefs.GetInt("HealthLevel");
		StatLevels[StatType.energy] = PlayerPrefs.GetInt("EnergyLevel");
		StatLevels[StatType.hunger] = PlayerPrefs.GetInt("HungerLevel");
		StatLevels[StatType.water] = PlayerPrefs.GetInt("WaterLevel");
	}
	
	/// <summary>
	/// Resets progress but leaves the ally_info counts untouched, then saves.
	/// </summary>
	public static void LoadDefault()
	{
		GoldCurrent = 0;
		GoldTotal = 0;
		PlayerLevel = 1;
		HigestLevel = 1;
		TutorialCompleted = false;
		
		StatLevels[StatType.health] = 1;
		StatLevels[StatType.energy] = 1;
		StatLevels[StatType.hunger] = 1;
		StatLevels[StatType.water] = 1;
		
		Save();
	}
}
