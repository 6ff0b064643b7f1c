/*
 * Popup for a normal map level. ShowForLevel fills in the stars, a name panel and the hard markers
 * for the level. The play button spends one stamina charge and flies a stamina icon into the
 * window; when the icon arrives, it saves the level as last played and loads the game scene.
 * Without stamina it offers the shop and reopens itself when the shop closes. Once play starts,
 * the back and play buttons are disabled, which also makes the window refuse to close.
 */
using Plugins.SharedLogic;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class FreePlayNormalLevelWindow : MonoBehaviour, Point2PointMover.Listner, ConfirmationPopup.Listner, PopupWindow.Listner, ShopPopup.Listner
{
    public Text[] m_lvlNames;
    public Transform[] m_unlockedStars;
    public Transform[] m_lockedStars;
    public Button m_backBtn;
    public AnimatedButton m_playBtn;
    public Point2PointMover m_staminaMoverPrefab;
    public Transform m_staminaMoverEndPlace;
    public PopupWindow m_window;
    public Transform[] m_visSets;
    public Transform m_startLevelSound;
    public Transform[] m_hardIndicators;

    /// <summary>
    /// Level currently shown; -1 so the first ShowForLevel always fills the window.
    /// </summary>
    int m_currLvlIdx = -1;

    public static FreePlayNormalLevelWindow Singleton { get; private set; }

    protected void Awake()
    {
        Singleton = this;
    }

    private void OnDestroy()
    {
        Singleton = null;
    }

    public void ShowForLevel(int levelIdx)
    {
        m_window.Show(string.Empty, this);

        // Showing the same level again only reopens the window, keeping its current contents and
        // button states.
        if (m_currLvlIdx == levelIdx)
        {
            return;
        }

        m_currLvlIdx = levelIdx;

        m_backBtn.interactable = true;
        m_playBtn.interactable = true;

        CampaignLvl lvl = CampaignManager.Singleton.GetLevel(levelIdx);

        int achievedStars = lvl.AchievedStars;
        for (int i = 0; i < m_unlockedStars.Length; ++i)
        {
            m_unlockedStars[i].gameObject.SetActive(i < achievedStars);
            m_lockedStars[i].gameObject.SetActive(i >= achievedStars);
        }

        int realLvlNumb = CampaignManager.Singleton.GetRealLevelNumberForLvlIdx(m_currLvlIdx);
        // Each block of 5 level numbers shares a panel, cycling through the panels: with 3 panels,
        // number 12 gives (11 / 5) % 3 = 2 and number 16 gives 3 % 3 = 0.
        int visSetToUseIdx = ((realLvlNumb - 1) / 5) % m_visSets.Length;
        for (int i = 0; i < m_visSets.Length; ++i)
        {
            if (i == visSetToUseIdx)
            {
                m_visSets[i].gameObject.SetActive(true);
                m_visSets[i].GetComponentInChildren<Text>().text = lvl.LocalizedName;
            }
            else
            {
                m_visSets[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < m_hardIndicators.Length; ++i)
        {
            m_hardIndicators[i].gameObject.SetActive(lvl.IsHardLevel);
        }
    }

    /// <summary>
    /// Example: 1500 gives 1.5K when the culture uses a dot as the decimal separator.
    /// </summary>
    private string ScoreToString(int score)
    {
        float kNum = ((float)score) / 1000;
        string res = kNum.ToString("0.#") + "K";
        return res;
    }

    public void OnPlayClicked()
    {
        // Without server-synced time, no stamina is spent and a notice with no listener is shown
        // instead.
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            SharedSoundsManager.Singleton.PlayButtonClick();
            ConfirmationPopup.Singleton.Show("time_not_synced", null, ConfirmationPopup.Mode.OK_Only);
            return;
        }

        int numCharges = CampaignManager.Singleton.NumStaminaCharges;
        // Infinite stamina lets play start even with zero charges.
        bool haveEnoughtStamina = numCharges > 0 || CampaignManager.Singleton.IsInfiniteStamina;
        if (haveEnoughtStamina)
        {
            CampaignManager.Singleton.SubtractStaminaCharge();

            Point2PointMover mover = Instantiate(m_staminaMoverPrefab, EnergyCounter.Singleton.m_staminaSubtractVisSpawnPlace.transform.position, Quaternion.identity);
            mover.transform.SetParent(transform);
            // Making it the last sibling draws the flying icon above the window's other children.
            mover.transform.SetAsLastSibling();
            mover.MoveToPoint(m_staminaMoverEndPlace.transform.position, 0.75f, this);

            m_startLevelSound.gameObject.SetActive(true);
			SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RaysSelected, 0, false);

            // Turning both buttons off blocks a second play and, through OnCloseWindowClicked,
            // blocks closing the window while the icon flies.
            m_playBtn.interactable = false;
            m_backBtn.interactable = false;
        }
        else
        {
            SharedSoundsManager.Singleton.PlayButtonClick();
            ConfirmationPopup.Singleton.Show("not_enough_energy_id", this, ConfirmationPopup.Mode.OK_Cancel);
        }
    }

    public void OnP2PMoveEnded(Point2PointMover mover)
    {
        m_staminaMoverEndPlace.gameObject.SetActive(false);

        // The map reads this key back through GetLastPlayedMapLvlIdx on its next load.
        GameSaveManager.Singleton.SetInt("last_played_map_lvl_idx", m_currLvlIdx);
        GameSaveManager.Singleton.Resave();

        StartCoroutine(StartLevelDelayed(0.05f));
    }

    public static int GetLastPlayedMapLvlIdx()
    {
        // Returns 0 when nothing has been saved yet.
        return GameSaveManager.Singleton.GetInt("last_played_map_lvl_idx", 0);
    }

    private IEnumerator StartLevelDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);

        InformationExchanger.Singleton.LoadGameScene(Time.frameCount + TimeManagerTD.Singleton.GetCurrDateTime().Millisecond, InformationExchanger.ContestTypes.FreePlay, m_currLvlIdx, 0);
    }

    [System.Serializable]
    public class GameModeVis
    {
        public GameModeBase.GameModeType tpe;
        public ModeVisBase vis;
    }

    public bool OnCloseWindowClicked()
    {
        return m_backBtn.interactable;
    }

    public void OnPopupFinished(ConfirmationPopup.Choice choice)
    {
        // Accepting the no-energy prompt swaps this window for the shop; OnShopHidden then reopens
        // it for the same level.
        if (choice == ConfirmationPopup.Choice.OK)
        {
            m_window.Hide();
            ShopPopup.Singleton.Show(this);
        }
    }

    private void Reappear()
    {
        ShowForLevel(m_currLvlIdx);
    }

    public void OnShopHidden()
    {
        Reappear();
    }
}
