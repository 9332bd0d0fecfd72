/*
 * Scene root reached through a static Instance. Awake initialises subsystems in order, wires kill
 * rewards and task completion, and shows the tutorial on first run. The remaining methods reward
 * kills, refresh the gold label, pause or resume via time scale, and load scenes. Each
 * scene-loading method first resets time scale to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainConroller : MonoBehaviour
{
    #region Singelton
    public static MainConroller Instance;
    #endregion

    public PlayerController player;
	public MonoPull pull;
	public BotController spawn_controller;
    public TaskController task_controller;
    public AllyController ally_controller;
    public PopupInfo popup;
    public Text gold;
    public GameObject tutorialObj;
    public WinScreen win_screen;
    public GameObject lose_screen;

	/// <summary>
	/// Order matters: StaticData first, then the pool, since BotController.Init reads
	/// MonoPull.Instance and this Instance; the player before the spawner, whose first animal
	/// reads PlayerController.Instance.
	/// </summary>
	void Awake()
	{
        Instance = this;
        StaticData.Init();
		pull.Init();
		player.Init();
		spawn_controller.Init();
        // Each NPC death raised by the spawner pays its reward through RewardForKill.
        spawn_controller.OnDeath += RewardForKill;
        ally_controller.Init();
        task_controller.Init();
        task_controller.SetTask(StaticData.MissionLevel);
        // The highest level advances only when the finished mission is the highest unlocked and
        // below 15. Finishing mission 3 with highest 3 unlocks 4; replaying mission 1 leaves it at
        // 3.
        task_controller.OnComplete += () =>
        {
            if (StaticData.MissionLevel == StaticData.HigestLevel)
            {
                if (StaticData.MissionLevel < 15)
                {
                    StaticData.HigestLevel++;
                }
            }

            StaticData.AddGold(task_controller.Current_task.reward);
            win_screen.Show(task_controller.Current_task.reward);
            StaticData.Save();
            GMHZ_Show.Instance.ShowNow();
        };

        
        gold.text = StaticData.GoldCurrent.ToString();

        // A missing key reads as 0, so the tutorial shows until the key is set to another value.
        if(PlayerPrefs.GetInt("TutorialCompleted", 0) == 0)
            tutorialObj.GetComponent<TutorialController>().Show();
	}

    void Start()
    {
        GMHZ_Show.Instance.show_on_timer = StaticData.MissionLevel == 0;
    }

    void RewardForKill(NPCBehaviour sender)
    {
        // Gold and player level are linked inside StaticData, so a level-up is detected by
        // comparing the level before and after AddGold.
        int last_level = StaticData.PlayerLevel;
        StaticData.AddGold(sender.reward);
        if (StaticData.PlayerLevel > last_level)
        {
            popup.Show("升级!");

            if (StaticData.MissionLevel == 0)
            {
                GMHZ_Show.Instance.ShowNow();
            }
        }

        Sounder.Instance.Play("event");
        gold.text = StaticData.GoldCurrent.ToString();
        var obj = pull.Pop("Popup").GetComponent<InGamePopup>();
        obj.Show(player.transform.position, Color.yellow, "+" + sender.reward.ToString());
        // Moves relative to the player's axes: 4 up and 8 forward from the player.
        obj.transform.Translate(0, 4f, 8f, player.transform);
    }

    public void Pause()
    {
        // A time scale of 0 stops deltaTime-driven coroutines such as popups and cooldowns.
        Time.timeScale = 0;
    }

    public void Play()
    {
        Time.timeScale = 1;
    }

    public void Restart()
    {
        // Resuming first keeps the loaded scene from starting at time scale 0.
        Play();
        Application.LoadLevel("African Savanna");
    }

    public void Menu()
    {
        Play();
        Application.LoadLevel("menu");
    }

    public void NextLevel()
    {
        Play();

        // Mission level is capped at 15; at the cap, the same level reloads.
        if (StaticData.MissionLevel < 15)
        {
            StaticData.MissionLevel++;
            StaticData.Save();
        }
        Application.LoadLevel("African Savanna");
    }

    [ContextMenu("LoadHigest")]
    public void LoadLast()
    {
        Play();
        StaticData.MissionLevel = StaticData.HigestLevel;
        Application.LoadLevel("African Savanna");
    }

    void Update()
    {
        // Refreshed every frame, so gold changed elsewhere also shows.
        gold.text = StaticData.GoldCurrent.ToString();
    }
}
