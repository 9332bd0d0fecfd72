// Stand-ins for the ad SDK's classes (not the real SDK): no ad is ever shown; each call prints one
// line where an ad would show.
using UnityEngine;

public class YAdsController : MonoBehaviour
{
    /// <summary>The SDK's controller outlives scene loads.</summary>
    void Awake() { DontDestroyOnLoad(gameObject); }

    public static void Exit()
    {
        Debug.Log("[ads] Exit");
        Application.Quit();
    }
}

public class GMHZ_Show : MonoBehaviour
{
    public static GMHZ_Show Instance;
    public bool show_on_timer;

    void Awake() { Instance = this; }

    public void ShowNow() { Debug.Log("[ads] an interstitial ad would show here (GMHZ_Show)"); }
}

public class MIBEVO_Show : MonoBehaviour
{
    public static MIBEVO_Show Instance;

    void Awake() { Instance = this; }

    public void ShowNow() { Debug.Log("[ads] an interstitial ad would show here (MIBEVO_Show)"); }
}
