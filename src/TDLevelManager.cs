using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level being played: which one it is, whether it has finished, and its end. When the board
/// ends the game, the result waits for the HUD to count the last score; a lost level may go on
/// once with more moves (the second chance), otherwise the result is saved (campaign progress, and
/// the won resource for a tower minigame floor) and shown, and Continue goes back to the scene the
/// level was started from.
/// </summary>
public class TDLevelManager : MonoBehaviour, ServerDataCacherCurrentScoresHandler.RequestListner
{
    /// <summary>
    /// Contest boards by difficulty: each entry's BoardResourceName lists the boards to pick from,
    /// comma separated; the entry's other values are the level's rules.
    /// </summary>
    [Serializable]
    public class LevelRandomData
    {
        public CampaignLvl[] m_levelsForDifficulty = new CampaignLvl[0];

        public CampaignLvl GetLevelForDifficulty(int difficulty)
        {
            return m_levelsForDifficulty[Mathf.Clamp(difficulty, 0, m_levelsForDifficulty.Length - 1)];
        }

        public string[] GetBoardResourceNamesForDifficulty(int difficulty)
        {
            return GetLevelForDifficulty(difficulty).BoardResourceName.Split(',');
        }
    }

    private const string c_menuSceneName = "MenuScene";
    private const string c_towerSceneName = "MainBuilding";

    public static TDLevelManager m_Singleton;

    public CampaignLvl m_lvl;
    public LevelRandomData m_levelRandomData = new LevelRandomData();

    public GameObject m_secondChancePanel;
    public TopHUDController m_topHUD;
    public GameObject m_resultPanel;
    public Text m_resultTitleText;
    public Text m_resultScoreText;
    public Transform[] m_resultStars;

    private bool m_secondChanceUsed;
    private int m_finalScore;

    public bool LevelFinished { get; private set; }

    /// <summary>
    /// Stars of the finished level; 0 when it was lost.
    /// </summary>
    public int AchievedStars { get; private set; }

    void Awake()
    {
        m_Singleton = this;

        InformationExchanger exchanger = InformationExchanger.Singleton;
        if (exchanger.m_nextContestTpe == InformationExchanger.ContestTypes.Contest)
        {
            m_lvl = m_levelRandomData.GetLevelForDifficulty(exchanger.m_nextContestDifficulty);
        }
        else
        {
            // The board scene loaded on its own plays the chosen campaign level, the first by
            // default, as free play.
            if (exchanger.m_nextContestTpe == InformationExchanger.ContestTypes.None)
                exchanger.m_nextContestTpe = InformationExchanger.ContestTypes.FreePlay;
            m_lvl = CampaignManager.Singleton.GetLevel(exchanger.m_nextContestOrLevelId);
        }
    }

    void OnDestroy()
    {
        m_Singleton = null;
    }

    /// <summary>
    /// From the board when the mode ends the game. noSecondChance ends it for good.
    /// </summary>
    public void OnLevelFinished(int score, bool noSecondChance)
    {
        if (LevelFinished)
            return;

        LevelFinished = true;
        m_finalScore = score;
        GameModeManager.Singleton.CurrGameMode.StopGameMode();
        GameBoard.Singleton.BlockBonusesCreation = true;
        TountsControl.Singleton.ReportEndGameCollections();
        StartCoroutine(EndLevelWhenScoreIsCounted(noSecondChance || m_secondChanceUsed));
    }

    private IEnumerator EndLevelWhenScoreIsCounted(bool noSecondChance)
    {
        while (HUDScoreDisplayControl.Singleton.IsBusy || HUDTotalScoreCounter.Singleton.IsBusy)
            yield return null;

        bool won = GameModeManager.Singleton.GameCondition.IsMet();
        if (!won && !noSecondChance)
        {
            m_secondChancePanel.SetActive(true);
            yield break;
        }

        FinishLevel(won);
    }

    /// <summary>
    /// The second chance's "play on" button.
    /// </summary>
    public void OnSecondChanceAccepted()
    {
        // Playing on spends one extra-moves powerup; without one the shop opens instead.
        if (PowerupsManager.Singleton.GetPowerupAmount(PowerupsManager.c_movesPowerupId) <= 0)
        {
            ShopPopup.Singleton.Show(m_topHUD);
            return;
        }
        m_topHUD.UseAddMovesPowerupOnGameEnd();
        m_secondChancePanel.SetActive(false);
        m_secondChanceUsed = true;
        LevelFinished = false;
        GameModeManager.Singleton.CurrGameMode.GiveSecondChance();
        GameBoard.Singleton.OnLevelResurrected();
    }

    public void OnSecondChanceDeclined()
    {
        m_secondChancePanel.SetActive(false);
        FinishLevel(false);
    }

    private void FinishLevel(bool won)
    {
        AchievedStars = won ? m_lvl.GetStarsForScore(m_finalScore) : 0;
        InformationExchanger exchanger = InformationExchanger.Singleton;
        if (exchanger.m_nextContestTpe == InformationExchanger.ContestTypes.FreePlay || exchanger.m_nextContestTpe == InformationExchanger.ContestTypes.Tutorial)
            m_lvl.OnLevelPlayed(AchievedStars, won);
        if (ReturnSceneName == c_towerSceneName)
            SaveMinigameReward();

        SharedSoundsManager.Singleton.PlaySound(won ? SharedSoundsManager.ESounds.LevelFinishedSound : SharedSoundsManager.ESounds.LevelFinishedSoundFail, 1, false);
        m_resultTitleText.text = LocalizationSystem.m_Singleton.GetLocalizedString(won ? "level_won" : "level_lost");
        m_resultScoreText.text = m_finalScore.ToString();
        for (int i = 0; i < m_resultStars.Length; i++)
            m_resultStars[i].gameObject.SetActive(i < AchievedStars);
        m_resultPanel.SetActive(true);

        // A contest's score goes to the server when it beats the player's best there; the result's
        // title then tells how that went.
        if (exchanger.m_nextContestTpe == InformationExchanger.ContestTypes.Contest)
        {
            PlayerAnalyticsManager.Singleton.OnContestLevelEnded();
            ServerDataCacher.Singleton.ScoresDataHandler.UpdateContestScore(exchanger.m_nextContestOrLevelId, m_finalScore, this);
        }
    }

    public void OnRequestSuccessful()
    {
        m_resultTitleText.text = LocalizationSystem.m_Singleton.GetLocalizedString("contest_score_kept");
    }

    public void OnRequestFailed()
    {
        m_resultTitleText.text = LocalizationSystem.m_Singleton.GetLocalizedString("contest_score_not_sent");
    }

    public void OnContestEnded()
    {
        m_resultTitleText.text = LocalizationSystem.m_Singleton.GetLocalizedString("contest_ended_id");
    }

    /// <summary>
    /// The resource the score has won, for the tower's minigame floor to hand out.
    /// </summary>
    private void SaveMinigameReward()
    {
        ExtraInfoManagerBase extraInfo = ExtraInfoManagerBase.Singleton;
        MinigameFloor.SaveResourceAchievedOnLastMinigame(extraInfo.GetResourceType(), extraInfo.HowManyResourcesCollected(m_finalScore));
    }

    /// <summary>
    /// A level started from the tower goes back to it; any other to the menu.
    /// </summary>
    private string ReturnSceneName
    {
        get { return InformationExchanger.Singleton.m_levelStartedFromScene == c_towerSceneName ? c_towerSceneName : c_menuSceneName; }
    }

    /// <summary>
    /// The result's Continue button.
    /// </summary>
    public void OnContinueClicked()
    {
        InformationExchanger.Singleton.LoadNextSceneWithLoading(ReturnSceneName);
    }
}
