/*
 * Shows rewards one at a time from two queues: participation rewards from PowerupsManager first,
 * then server prizes from the rewards handler. While open it listens to the handler for refresh
 * and collection results. A participation reward is collected at once. A prize is sent to the
 * server, and the loader stays up until OnRewardCollected or OnRewardCollectionFailed. After a
 * collect, the window moves to the next reward and a PowerupRecievedWindow reports what was
 * gained.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The map's rewards window: the rewards waiting for the player, one at a time, first those for
/// taking part in contests (kept on the device), then the prizes won in finished contests (from
/// the server). Collect gives the shown one's powerups; a prize is collected through the server.
/// </summary>
public class RewardsWindowLogic : MonoBehaviour, PopupWindow.Listner, ServerDataCacherRewardsHandler.Listner
{
    public PopupWindow m_window;
    public FreePlayRewardsBtn m_rewardsBtn;
    public PowerupRecievedWindow m_powerupWindow;

    public Transform m_rewardPanel;
    public Transform m_loadingIndicator;
    public Text m_noRewardsText;
    public Text m_errorText;

    public Text m_contestNameText;
    public Text m_placeText;
    public Text m_rewardText;
    public Text m_numPowerupsText;
    public Image m_powerupImage;
    public Image m_logo;
    public AnimatedButton m_collectButton;

    private PowerupsManager.ParticipationReward m_shownParticipationReward;
    private CachedContestRewardData m_shownReward;

    public void Show()
    {
        m_window.Show("rewards_window_header", this);
        // The no-rewards text only appears while the loader is hidden, so the loader is cleared
        // before the first ShowNextReward.
        m_loadingIndicator.gameObject.SetActive(false);
        // Registering here lets refresh and collection callbacks reach the window while it is
        // open. OnCloseWindowClicked removes it again.
        ServerDataCacher.Singleton.RewardsDataHandler.AddListner(this);
        ShowNextReward();
    }

    public bool OnCloseWindowClicked()
    {
        ServerDataCacher.Singleton.RewardsDataHandler.RemoveListner(this);
        m_rewardsBtn.OnScreenShow();
        return true;
    }

    private void ShowNextReward()
    {
        m_errorText.gameObject.SetActive(false);
        // Both are cleared so that afterwards at most one is set. OnCollectClicked picks its
        // branch by which one is non-null.
        m_shownParticipationReward = null;
        m_shownReward = null;

        List<PowerupsManager.ParticipationReward> participationRewards = PowerupsManager.Singleton.UnclaimedRewards;
        List<CachedContestRewardData> prizes = ServerDataCacher.Singleton.RewardsDataHandler.GetActiveRewards();
        // Participation rewards always take priority. With two of them and one prize, the prize is
        // shown on the third Collect.
        if (participationRewards.Count > 0)
        {
            m_shownParticipationReward = participationRewards[0];
            m_contestNameText.text = LocalizationSystem.m_Singleton.GetLocalizedString("participation_reward_id");
            m_placeText.text = string.Empty;
            m_rewardText.text = string.Empty;
            // A participation reward always gives exactly one powerup.
            ShowPowerups(m_shownParticipationReward.PowerupId, 1);
            LogoManager.Singleton.SetDefaultLogo(m_logo);
        }
        else if (prizes.Count > 0)
        {
            m_shownReward = prizes[0];
            m_contestNameText.text = m_shownReward.LocalizedContestName;
            string place = LocalizationSystem.m_Singleton.GetLocalizedString("rew_place_id");
            place = LocalizationSystem.m_Singleton.AddParamToText(place, 0, m_shownReward.Place.ToString());
            // The place is parameter 0 and the score is parameter 1 of the same localized string.
            m_placeText.text = LocalizationSystem.m_Singleton.AddParamToText(place, 1, m_shownReward.Score.ToString());
            m_rewardText.text = m_shownReward.LocalizedRewardDesc;
            ShowPowerups(GetPrizePowerupId(m_shownReward), GetPrizeNumPowerups(m_shownReward));
            LogoManager.Singleton.SetLogoASAP(m_logo, m_shownReward.LogoPath);
        }

        bool anyReward = m_shownParticipationReward != null || m_shownReward != null;
        m_rewardPanel.gameObject.SetActive(anyReward);
        m_collectButton.interactable = anyReward;
        // With nothing to show, the panel is hidden and Collect is disabled. The no-rewards text
        // appears only if no refresh is running.
        m_noRewardsText.gameObject.SetActive(!anyReward && !m_loadingIndicator.gameObject.activeSelf);
    }

    private void ShowPowerups(int powerupId, int numPowerups)
    {
        m_numPowerupsText.text = "x" + numPowerups.ToString();
        m_powerupImage.sprite = PowerupsManager.Singleton.GetPowerup(powerupId).GetIcon();
    }

    /// <summary>
    /// A prize gives full powerups, or lesser ones when it has no full ones, of the kind its
    /// contest and place pick, as the prizes window shows them.
    /// </summary>
    private int GetPrizePowerupId(CachedContestRewardData prize)
    {
        // Example: NumPowerups 0 and NumLesserPowerups 3 picks the lesser kind, and
        // GetPrizeNumPowerups gives 3.
        if (prize.NumPowerups > 0)
        {
            return PowerupsManager.Singleton.GetPowerupIdxForContesName(prize.RewardIdx, prize.ContestID);
        }
        return PowerupsManager.Singleton.GetLesserPowerupIdxForContesName(prize.RewardIdx, prize.ContestID);
    }

    private int GetPrizeNumPowerups(CachedContestRewardData prize)
    {
        return prize.NumPowerups > 0 ? prize.NumPowerups : prize.NumLesserPowerups;
    }

    public void OnCollectClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();

        if (m_shownParticipationReward != null)
        {
            // This is kept in a local because OnPowerupsCollected calls ShowNextReward, which
            // clears the field before PowerupId is read.
            PowerupsManager.ParticipationReward reward = m_shownParticipationReward;
            PowerupsManager.Singleton.CollectReward(reward);
            PlayerAnalyticsManager.Singleton.OnContestRewardCollected(true);
            OnPowerupsCollected(reward.PowerupId, 1);
        }
        else if (m_shownReward != null)
        {
            // Disabling Collect stops the same prize being requested twice while the server
            // answers.
            m_collectButton.interactable = false;
            m_loadingIndicator.gameObject.SetActive(true);
            ServerDataCacher.Singleton.RewardsDataHandler.CollectServerReward(m_shownReward.ContestID, m_shownReward.RewardIdx);
        }
    }

    private void OnPowerupsCollected(int powerupId, int numPowerups)
    {
        // The window moves to the next reward first, so it is already updated beneath the popup. A
        // null listener means nothing is told when the popup closes.
        ShowNextReward();
        m_rewardsBtn.OnScreenShow();
        m_powerupWindow.Show(LocalizationSystem.m_Singleton.GetLocalizedString("reward_collected_id"), powerupId, numPowerups, null);
    }

    // ServerDataCacherRewardsHandler.Listner implementation
    public void OnRewardsDataRecieved(List<CachedContestRewardData> data)
    {
        m_loadingIndicator.gameObject.SetActive(false);
        ShowNextReward();
    }

    public void OnRewardsDataRefreshStarted()
    {
        // This hides the no-rewards text so the window does not claim there are none mid-refresh.
        m_loadingIndicator.gameObject.SetActive(true);
        m_noRewardsText.gameObject.SetActive(false);
    }

    public void OnRewardsDataRefreshFailed()
    {
        m_loadingIndicator.gameObject.SetActive(false);
        ShowNextReward();
        // The error is set after ShowNextReward, because ShowNextReward hides the error text.
        SetError("rew_refresh_error_id");
    }

    public void OnRewardCollected()
    {
        m_loadingIndicator.gameObject.SetActive(false);
        // This relies on m_shownReward still holding the prize that was sent, since it is read
        // before OnPowerupsCollected replaces it.
        CachedContestRewardData prize = m_shownReward;
        int powerupId = GetPrizePowerupId(prize);
        PowerupsManager.Singleton.AddPowerup(powerupId, GetPrizeNumPowerups(prize));
        // A prize with both kinds gives the lesser powerups too.
        if (prize.NumPowerups > 0 && prize.NumLesserPowerups > 0)
        {
            // Example: NumPowerups 2 and NumLesserPowerups 5 adds 2 full powerups, then 5 lesser
            // ones. The popup still reports only the 2 full powerups.
            PowerupsManager.Singleton.AddPowerup(PowerupsManager.Singleton.GetLesserPowerupIdxForContesName(prize.RewardIdx, prize.ContestID), prize.NumLesserPowerups);
        }
        PlayerAnalyticsManager.Singleton.OnContestRewardCollected(false);
        OnPowerupsCollected(powerupId, GetPrizeNumPowerups(prize));
    }

    public void OnRewardCollectionFailed(string errorId, bool retryIsAnOption)
    {
        m_loadingIndicator.gameObject.SetActive(false);
        // The shown prize is kept, so if retry is allowed, Collect sends the same prize again.
        m_collectButton.interactable = retryIsAnOption;
        SetError(errorId);
    }

    private void SetError(string errorId)
    {
        m_errorText.gameObject.SetActive(true);
        m_errorText.text = LocalizationSystem.m_Singleton.GetLocalizedString(errorId);
    }
}
