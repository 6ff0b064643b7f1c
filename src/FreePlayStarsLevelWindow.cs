/*
 * Popup for a star barrier level. It shows the player's total stars against the number the level
 * needs, and enables the finish button only when that number is met and the barrier is not yet
 * won. Finishing grants the configured crystal reward, marks the barrier won and refreshes the map
 * buttons after a short delay, then closes the window.
 */
using Plugins.SharedLogic;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class FreePlayStarsLevelWindow : MonoBehaviour, PopupWindow.Listner
{
    public Text m_progressText;
    public Color m_progressAchievedColor = Color.green;
    public Color m_progressNotAchievedColor = Color.red;
    public Text m_orderText;

    public AnimatedButton m_finishedBtn;

    public Text m_energyRewardText;
    public ParticleSystem m_clickSystem;
    public PopupWindow m_window;

    int m_currLvlIdx = -1;

    public static FreePlayStarsLevelWindow Singleton { get; private set; }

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

        m_currLvlIdx = levelIdx;

        CampaignLvl lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
        int numColorsToDestroy = lvl.NumColors;
        // For this barrier, the mode config number is the required star count.
        int numStarsRequired = lvl.ModeConfigNumber;

        int totalStarsAchieved = CampaignManager.Singleton.GetTotalStarsAchieved();

        bool starReqIsMet = totalStarsAchieved >= numStarsRequired;
        // Example: 12 stars against 20 shows 12/20 in the not-achieved color, with the finish
        // button off.
        m_progressText.text = totalStarsAchieved.ToString() + "/" + numStarsRequired.ToString();
        if (starReqIsMet)
        {
            m_progressText.color = m_progressAchievedColor;
            m_finishedBtn.interactable = !lvl.IsWon; // not just not set it in actual mode, but also in case it was set as won, but wasn't flushed to stor yet.
        }
        else
        {
            m_progressText.color = m_progressNotAchievedColor;
            m_finishedBtn.interactable = false;
        }

        string orderText = LocalizationSystem.m_Singleton.GetLocalizedString("gather_stars_oder");
        // The %num placeholder in the localized text is replaced with the required star count.
        orderText = LocalizationSystem.m_Singleton.AddParamToText(orderText, "%num", numStarsRequired.ToString());
        m_orderText.text = orderText;

        // The crystal reward goes into the energy reward label; it reads +0 for a won level.
        m_energyRewardText.text = "+" + GetDiamondsReward(lvl).ToString();
    }

    private int GetDiamondsReward(CampaignLvl lvl)
    {
        if (lvl.IsWon)
        {
            return 0;
        }

        // Unwon barriers pay a fixed crystal amount from the game config rather than a per-level
        // value.
        return GameConfigManager.Singleton.ConfigData.crystalsForStarBarrier;
    }

    public void OnFinishedClicked()
    {
        CampaignLvl lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
        // Disabled at once, so a second click cannot start a second reward coroutine.
        m_finishedBtn.interactable = false;

        if (!lvl.IsWon)
        {
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.MenuCollectRewardSound, 1, false);
            m_clickSystem.gameObject.SetActive(false);
            m_clickSystem.gameObject.SetActive(true);

            // The 0.4 second delay lets the click particles and sound play before the window
            // closes.
            StartCoroutine(PerformClickActionDelayed(0.4f));
        }
        else
        {
            SharedSoundsManager.Singleton.PlayButtonClick();
            StartCoroutine(PerformClickActionDelayed(0));
        }
    }

    private IEnumerator PerformClickActionDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);

        CampaignLvl lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
        // Checked again after the delay, so the reward is granted only while the level is still
        // unwon.
        if (!lvl.IsWon)
        {
            int diamondsReward = GetDiamondsReward(lvl);
            CompanionManager.Singleton.AddCrystals(diamondsReward);
            lvl.OnBarrierCompleted(); // Set won flag

            FreePlayScreenLogic.Singleton.OnBarrierUnlocked();
        }

        m_window.Hide();
    }

    public bool OnCloseWindowClicked()
    {
        return true;
    }
}
