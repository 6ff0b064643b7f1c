/*
 * Popup for a rating barrier level. On an unwon level, both the rate and the no button grant
 * stamina charges equal to the level's NumMoves, mark the barrier won and refresh the map; rate
 * also opens the rate-me window. Time must be synced with the server before the reward is granted.
 * A click only picks the path, and the reward and closing happen in a coroutine after a short
 * delay for the click effect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class FreePlayRateLevelWindow : MonoBehaviour, PopupWindow.Listner
{
    public Text m_energyRewardText;
    public ParticleSystem m_clickSystem;
    public PopupWindow m_window;

    bool m_yesChosen;
    int m_currLvlIdx = -1;

    public static FreePlayRateLevelWindow Singleton { get; private set; }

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

        CampaignLvl theLvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
        m_energyRewardText.text = "+" + GetEnergyReward(theLvl).ToString();

        // A won level gives nothing, so its reward label is hidden.
        m_energyRewardText.gameObject.SetActive(!theLvl.IsWon);
    }

    private int GetEnergyReward(CampaignLvl lvl)
    {
        if (lvl.IsWon)
        {
            return 0;
        }

        return lvl.NumMoves;
    }

    public void OnRateClicked()
    {
        CampaignLvl lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
        // Read by PerformClickActionDelayed to decide whether to open the rate-me window.
        m_yesChosen = true;

        if (!lvl.IsWon)
        {
            if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
            {
                SharedSoundsManager.Singleton.PlayButtonClick();
                ConfirmationPopup.Singleton.Show("time_not_synced", null, ConfirmationPopup.Mode.OK_Only);
                return;
            }

            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.MenuCollectRewardSound, 1, false);
            // Turning the object off and on restarts the click particles.
            m_clickSystem.gameObject.SetActive(false);
            m_clickSystem.gameObject.SetActive(true);

            StartCoroutine(PerformClickActionDelayed(0.4f));
        }
        else
        {
            SharedSoundsManager.Singleton.PlayButtonClick();
            // A won level has no reward, so the window opens the rate-me window and closes without
            // a delay.
            StartCoroutine(PerformClickActionDelayed(0));
        }
    }

    public void OnNoClicked()
    {
        m_yesChosen = false;

        CampaignLvl lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
        // On an already won level this button does nothing.
        if (!lvl.IsWon)
        {
            if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
            {
                SharedSoundsManager.Singleton.PlayButtonClick();
                ConfirmationPopup.Singleton.Show("time_not_synced", null, ConfirmationPopup.Mode.OK_Only);
                return;
            }

            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.MenuCollectRewardSound, 1, false);
            m_clickSystem.gameObject.SetActive(false);
            m_clickSystem.gameObject.SetActive(true);

            StartCoroutine(PerformClickActionDelayed(0.4f));
        }
    }

    private IEnumerator PerformClickActionDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);

        CampaignLvl lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
        // The level is fetched and checked again after the delay, so a second queued coroutine
        // grants nothing once the first has completed the barrier.
        if (!lvl.IsWon)
        {
            int energyReward = GetEnergyReward(lvl);
            CampaignManager.Singleton.AddStaminaCharges(energyReward, true);
            lvl.OnBarrierCompleted(); // Set won flag

            FreePlayScreenLogic.Singleton.OnBarrierUnlocked();
        }

        if (m_yesChosen)
        {
            GameVersionManager.Singleton.OpenRateMeWindow();
        }

        m_window.Hide();
    }

    public bool OnCloseWindowClicked()
    {
        return true;
    }
}
