/*
 * One row in the contests list that shows a contest's name, logo, the player's best score and a
 * countdown to its end. Initialize stores the owning window and contest ID, fills the row through
 * ReInitialize, subscribes to score data and starts a once-per-second countdown. The play and
 * leaderboard buttons stay disabled until a score list arrives and the row's entry, or zero, is
 * shown. Playing spends a stamina charge and hands the contest to the window; when the countdown
 * runs out, the row asks the window to remove it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class ContestScreenBtn : MonoBehaviour, ConfirmationPopup.Listner, ServerDataCacherCurrentScoresHandler.Listner {

    private DateTime m_endTime = new DateTime();
    
    private int m_contestID = -1;
    public int ContestID {
        get {return m_contestID;}
    }

    public Text m_contestNameText;
    public Text m_timeCounterText;
    public Text m_scoreText;

    public AnimatedButton m_leaderboardsButton;
    public AnimatedButton m_playButton;
    /// <summary>
    /// Minutes remaining at or below which the countdown turns the warning color.
    /// </summary>
    private const int c_lowTimeWarningBarrier = 5;
    public Color m_littleTimeColor = Color.red;

    public Image m_logo;

    private CachedContestBasicData m_contestData;
    /// <summary>
    /// -1 means no score has arrived yet, which ReInitialize shows as "???".
    /// </summary>
    private int m_userScore = -1;

    public ContestsMainWindowLogic m_window;

    // Use this for initialization
	void Awake ()
    {
        m_playButton.interactable = false;
        m_leaderboardsButton.interactable = false;
	}

    void OnDestroy()
    {
        // During application quit the cacher singleton may already be gone, so unregistering is
        // skipped. A logo still downloading must not land on this destroyed row.
        if(!InformationExchanger.Singleton.IsApplicationQuiting)
        {
            ServerDataCacher.Singleton.ScoresDataHandler.RemoveListner(this);
            LogoManager.Singleton.RemoveLogoRequest(m_logo);
        }
    }

    public void Initialize(CachedContestBasicData contestData, ContestsMainWindowLogic window)
    {
        m_window = window;
        m_contestID = contestData.ContestID;
        m_contestNameText.text = contestData.LocalizedContestName;
        // ReInitialize also serves later refreshes from the window, which keep the ID, name and
        // subscription set here.
        ReInitialize(contestData);
        ServerDataCacher.Singleton.ScoresDataHandler.AddListner(this);
        StartCoroutine("UpdateEndTimeText");
    }

    public void ReInitialize(CachedContestBasicData contestData)
    {
        m_contestData = contestData;

        if(m_userScore < 0)
        {
            m_scoreText.text = "??? " + LocalizationSystem.m_Singleton.GetLocalizedString("contests_btn_pts_suffix");
        }
        else
        {
            m_scoreText.text = m_userScore.ToString() + " " + LocalizationSystem.m_Singleton.GetLocalizedString("contests_btn_pts_suffix");
        }

        // Only the end date is refreshed here; the countdown coroutine started in Initialize keeps
        // running.
        m_endTime = contestData.FinishDate;

        LogoManager.Singleton.SetLogoASAP(m_logo, contestData.LogoFileName);
        
        UpdateEndTimeTextNow();
    }

    private void InitializeContestScore(CachedContestScoresData score)
    {
        if(score != null)
        {
            m_userScore = score.HighestScore;
            m_scoreText.text = m_userScore.ToString() + " " + LocalizationSystem.m_Singleton.GetLocalizedString("contests_btn_pts_suffix");
        }
        else
        {
            m_userScore = 0;
            m_scoreText.text = m_userScore.ToString() + " " + LocalizationSystem.m_Singleton.GetLocalizedString("contests_btn_pts_suffix");
        }

        m_leaderboardsButton.interactable = true;
        m_playButton.interactable = true;
    }

    private IEnumerator UpdateEndTimeText()
    {
        while(true)
        {
            UpdateEndTimeTextNow();
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void UpdateEndTimeTextNow()
    {
        // Without a server-synced clock the remaining time can't be trusted, so "???" is shown.
        if(!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            m_timeCounterText.text = "???";
            return;
        }

        TimeSpan t = m_endTime - TimeManagerTD.Singleton.GetCurrDateTime();
        // Past the end the window destroys this row, which also stops the coroutine running this
        // check.
        if(t.TotalSeconds < 0)
        {
            m_window.OnContestEnded(this);
            return;
        }

        m_timeCounterText.text = MyFunctions.TimeSpan2StrHours(t);

        // For example, 4 minutes 30 seconds left gives 4.5, which is at or below 5, so the text
        // turns the warning color; this class never sets it back.
        if(t.TotalMinutes <= c_lowTimeWarningBarrier)
        {
            m_timeCounterText.color = m_littleTimeColor;
        }
    }

    public void OnScoresDataRecieved(List<CachedContestScoresData> data)
    {
        CachedContestScoresData userScore = null;

        // Only the first entry with this row's contest ID is used; no entry at all counts as a
        // score of 0.
        for(int i = 0; i < data.Count; ++i)
        {
            if(data[i].ContestID == m_contestID)
            {
                userScore = data[i];
                break;
            }
        }

        InitializeContestScore(userScore);
    }

    public void OnPlayClicked()
    {
        if(!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            SharedSoundsManager.Singleton.PlayButtonClick();
            ConfirmationPopup.Singleton.Show("time_not_synced", null, ConfirmationPopup.Mode.OK_Only);
            return;
        }
        
        int stamina = CampaignManager.Singleton.NumStaminaCharges;
        // Infinite stamina lets the player start with zero charges; SubtractStaminaCharge is
        // called in both cases.
        if(stamina > 0 || CampaignManager.Singleton.IsInfiniteStamina)
        {
            CampaignManager.Singleton.SubtractStaminaCharge();

            SharedSoundsManager.Singleton.PlayButtonClick();

            m_window.StartContest(m_contestData);
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RaysSelected);
            // Disabled so a second tap can't start the same contest again.
            m_playButton.interactable = false;
        }
        else
        {
            SharedSoundsManager.Singleton.PlayButtonClick();
            ConfirmationPopup.Singleton.Show("not_enough_energy_id", this);
        }
    }

    public void OnPopupFinished(ConfirmationPopup.Choice choice)
    {
        // OK on the "not enough energy" popup opens the shop.
        if(choice == ConfirmationPopup.Choice.OK)
        {
            m_window.ShowShop();
        }
    }

    public void OnRewardsClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();
        m_window.ShowContestPrizesWindow(m_contestData);
    }

    public void OnLeaderboardsClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();
        m_window.ShowLeaderboardsWindow(m_contestData, m_userScore);
    }
}
