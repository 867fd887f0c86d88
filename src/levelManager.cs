using UnityEngine;

// The one levelManager that lives through every scene: the first one kept, later copies removed.
// Cash, the active rod and each rod's health are kept in PlayerPrefs.
public class levelManager : MonoBehaviour
{
    public static levelManager instance;

    public bool isShop;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public int cash
    {
        get { return PlayerPrefs.GetInt("cash"); }
        set { PlayerPrefs.SetInt("cash", value); }
    }

    public int getActiveRodIndex
    {
        get { return PlayerPrefs.GetInt("activeRod"); }
    }

    // A rod that was never used has full health.
    public int activeRodHealth
    {
        get { return PlayerPrefs.GetInt("rodHealth" + getActiveRodIndex, 100); }
        set { PlayerPrefs.SetInt("rodHealth" + getActiveRodIndex, value); }
    }

    public void degradeRodHealth()
    {
        activeRodHealth = Mathf.Max(activeRodHealth - 10, 0);
    }

    // The tutorial lasts until the first fish is landed.
    public bool isTutorial()
    {
        return PlayerPrefs.GetInt("tutorialDone") == 0;
    }
}
