/*
 * Popup for a companion barrier level. The finish button works only once the player has unlocked
 * any companion; until then the menu button is prompted, and it leads to the companions window.
 * Finishing an unwon level grants crystals equal to the level's NumMoves, marks the barrier won
 * and refreshes the map buttons after a short delay. On a won level, finishing just closes the
 * window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Plugins.SharedLogic;

public class FreePlayUnlockCompanionLevelWindow : MonoBehaviour, PopupWindow.Listner
{
    public AnimatedButton m_finishedBtn;
    public AnimatedButton m_menuBtn;

    public Text m_rewardText;
    public ParticleSystem m_clickSystem;
    public PopupWindow m_window;

    int m_currLvlIdx = -1;

    public static FreePlayUnlockCompanionLevelWindow Singleton { get; private set; }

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
        
        bool haveAnyCompanion = CompanionManager.Singleton.IsAnyCompanionUnlocked();

        m_finishedBtn.interactable = haveAnyCompanion;
        // The menu button is prompted exactly when the finish button is disabled.
        m_menuBtn.SetPrompedForInteractionState(!haveAnyCompanion);

        m_rewardText.text = "+" + GetRewardAmount(lvl).ToString();
    }

    private int GetRewardAmount(CampaignLvl lvl)
    {
        if (lvl.IsWon)
        {
            return 0;
        }

        // The reward is the level's move count for unwon levels and 0 once the level is won.
        return lvl.NumMoves;
    }

    public void OnFinishedClicked()
    {
        CampaignLvl lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);

        if (!lvl.IsWon)
        {
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.MenuCollectRewardSound, 1, false);
            m_clickSystem.gameObject.SetActive(false);
            // Turning the object off and on restarts the click particles before the delayed
            // reward.
            m_clickSystem.gameObject.SetActive(true);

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
        // Checked again after the delay, so an extra coroutine from a quick second click grants
        // nothing once the barrier is done.
        if (!lvl.IsWon)
        {
            int amount = GetRewardAmount(lvl);
            CompanionManager.Singleton.AddCrystals(amount);
            lvl.OnBarrierCompleted(); // Set won flag

            FreePlayScreenLogic.Singleton.OnBarrierUnlocked();
        }

        m_window.Hide();
    }

    public void OnCompanionsClicked()
    {
        // The popup is hidden before the companions window opens.
        m_window.Hide();

        SharedSoundsManager.Singleton.PlayButtonClick();

        FreePlayScreenLogic.Singleton.ShowCompanionsWindow();
    }

    public bool OnCloseWindowClicked()
    {
        return true;
    }
}
