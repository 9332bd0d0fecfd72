/*
 * Keeps the first instance alive across scene loads, and any later copy destroys itself. Its two
 * methods open the configured game link and free-games link.
 */
using UnityEngine;

public class URLsManager : MonoBehaviour
{
    public static URLsManager instance = null;

    public string gameURL;
    public string freeGamesURL;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    public void OpenGameURL()
    {
        Debug.Log("GameURL");
        Application.OpenURL(gameURL);
    }

    public void OpenFreeGamesURL()
    {
        Application.OpenURL(freeGamesURL);
    }
}
