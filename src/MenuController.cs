/*
 * Sets up the level-select menu. Awake adds a "UnityCallback" object carrying YAdsController when
 * none exists, hides any btnFreeGames object and calls StaticData.Init. OpenLevels then unlocks
 * buttons from StaticData.HigestLevel, and LoadLevel records the chosen mission before loading the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
	public Sprite lvl_opened;
	public Sprite lvl_completed;
		
	public Button[] lvl_buttons;
	
	[SerializeField] bool openAllLevels;

	void Awake ()
	{
		if(GameObject.Find("UnityCallback") == null){
			var go = new GameObject(){name = "UnityCallback"};
			go.AddComponent<YAdsController>();
		}
		GameObject goFree = GameObject.Find("btnFreeGames");

		if(goFree != null){
			goFree.SetActive(false);
		}

		StaticData.Init();
	}

	public void OpenLevels ()
	{
		int until;

		// With openAllLevels set, buttons 0 to 14 get the completed sprite; otherwise only the
		// buttons below the highest level do. For example, HigestLevel 4 marks buttons 0 to 2,
		// then opens button 3.
		if(openAllLevels)
			until = 15;
		else
			until = StaticData.HigestLevel - 1;

		for(int i = 0;i < until; ++ i){
			lvl_buttons[i].interactable = true;
			lvl_buttons[i].GetComponent<Image>().sprite = lvl_completed;
		}
		lvl_buttons[StaticData.HigestLevel - 1].interactable = true;
		lvl_buttons[StaticData.HigestLevel - 1].GetComponent<Image>().sprite = lvl_opened;
	}

	public void LoadLevel (int lvl)
	{
		StaticData.MissionLevel = lvl;
		Application.LoadLevel("African Savanna");
	}

	[ContextMenu("Clear")]
	public void ClearData ()
	{
		PlayerPrefs.DeleteAll();
	}

	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            YAdsController.Exit();
        }
	}
}
