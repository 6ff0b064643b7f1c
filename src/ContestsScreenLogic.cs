/*
 * Controller for the contests menu screen, reachable through a static Singleton that is set in
 * Awake and cleared in OnDestroy. When the screen shows, a player without a name gets the
 * choose-name window first; otherwise the main contests window opens unless a daily rank reward is
 * granted. Closing the name window without a name returns to the empty screen.
 */
using UnityEngine;

public class ContestsScreenLogic : MonoBehaviour, MenuScreen_Lisner, PowerupRecievedWindow.Listner
{
    public ContestsMainWindowLogic m_mainWindow;
    public PowerupRecievedWindow m_powerupRecievedWindow;

    public ChooseNameWindow m_chooseNameWindow;
    public static ContestsScreenLogic Singleton
    {
        get;
        set;
    }

	// Use this for initialization
	void Awake ()
    {
        Singleton = this;
	}

    void Start()
    {
        GetComponent<MenuScreen>().SetListner(this);
    }

    void OnDestroy()
    {
        Singleton = null;
    }

    public void OnScreenShow()
    {
        if(!ServerDataCacher.Singleton.UserHasName)
        {
            m_chooseNameWindow.Show();
        }
        else if(!GrantDailyRankRewardIfNeeded())
        {
            m_mainWindow.gameObject.SetActive(true);
        }
    }

    public void OnScreenHide()
    {
    }

    private string GetDailyRankPopupText()
    {
        int rank = ServerDataCacher.Singleton.LeaderboardHandler.UserRankingPlace;
        int score = ServerDataCacher.Singleton.LeaderboardHandler.UserRankingScore;
        // A rank of 0 or below means unranked; otherwise rank 12 with 3400 points yields the
        // header, a newline, then the prefix followed by "12 (3400 " and the points word.
        if(rank <= 0)
        {
            return LocalizationSystem.m_Singleton.GetLocalizedString("daily_no_rank_id");
        }
        string ret = LocalizationSystem.m_Singleton.GetLocalizedString("daily_rank_header_id") + "\n";
        ret += LocalizationSystem.m_Singleton.GetLocalizedString("daily_rank_prefix_id");
        ret += rank.ToString() + " (" + score.ToString() + " " + LocalizationSystem.m_Singleton.GetLocalizedString("daily_rank_points_id") + ")";

        return ret;
    }

    private bool GrantDailyRankRewardIfNeeded()
    {
        //daily contest rewards are disabled for now
        return false;
    }

    public int GetNumPowerupsForDailyRank()
    {
        int rank = ServerDataCacher.Singleton.LeaderboardHandler.UserRankingPlace;
        if(rank <= 0)
            return 0;

        // Unranked players get 0 powerups, and ranked ones get the amount configured for their
        // place.
        return GameConfigManager.Singleton.ConfigData.GetNumPowerupsForRankPlace(rank);
    }

    public void OnPowerupRecievedClosed()
    {
        m_mainWindow.gameObject.SetActive(true);
    }

    public void OnChooseNameClosed(bool nameChosen)
    {
        if(nameChosen)
        {
            m_mainWindow.gameObject.SetActive(true);
        }
        else
        {
            Hide();
        }
    }

    public void Hide()
    {
        MenuScreensManager.Singleton.ShowScreen(MenuScreen.EScreenTpe.Empty);
    }
}
