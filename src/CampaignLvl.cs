using System;

/// <summary>
/// One level of the campaign: its layout and rules from the CampaignManager prefab, and the
/// player's progress on it (stars, won, ever played) from the save. A barrier level is not
/// played; it is won by completing its barrier.
/// </summary>
[Serializable]
public class CampaignLvl
{
    public string m_boardResourceName = string.Empty;
    public string m_nameId = string.Empty;
    public int m_numColors = 4;
    /// <summary>
    /// Moves of a level; seconds in the time mode; the reward of a barrier.
    /// </summary>
    public int m_numMoves = 20;
    /// <summary>
    /// Ascending scores for one, two and three stars.
    /// </summary>
    public int[] m_starScores = new int[] { 100, 200, 300 };
    /// <summary>
    /// The game mode configuration in GameConfigData.GameModes; for a star barrier, the stars
    /// needed.
    /// </summary>
    public int m_modeConfigNumber;
    public bool m_isBarrier;
    public bool m_isHardLevel;

    private int m_levelIdx = -1;
    private int m_achievedStars;
    private bool m_isWon;
    private bool m_wasEverPlayed;

    public string BoardResourceName { get { return m_boardResourceName; } }
    public int NumColors { get { return m_numColors; } }
    public int NumMoves { get { return m_numMoves; } }
    public int[] StarScores { get { return m_starScores; } }
    public int ModeConfigNumber { get { return m_modeConfigNumber; } }
    public bool IsBarrier { get { return m_isBarrier; } }
    public bool IsHardLevel { get { return m_isHardLevel; } }
    public int LevelIdx { get { return m_levelIdx; } }
    public int AchievedStars { get { return m_achievedStars; } }
    public bool IsWon { get { return m_isWon; } }
    public bool WasEverPlayed { get { return m_wasEverPlayed; } }

    public string LocalizedName
    {
        get { return LocalizationSystem.m_Singleton.GetLocalizedString(m_nameId); }
    }

    /// <summary>
    /// The first level is always open; any other opens once the level before it is won.
    /// </summary>
    public bool CanBePlayed
    {
        get { return m_levelIdx <= 0 || CampaignManager.Singleton.GetLevel(m_levelIdx - 1).IsWon; }
    }

    /// <summary>
    /// Stars from the score: one for each threshold reached, e.g. thresholds 100, 250, 500 and a
    /// score of 300 give two.
    /// </summary>
    public int GetStarsForScore(int score)
    {
        int stars = 0;
        while (stars < m_starScores.Length && m_starScores[stars] <= score)
            stars++;
        return stars;
    }

    public void LoadProgress(int levelIdx)
    {
        m_levelIdx = levelIdx;
        m_achievedStars = GameSaveManager.Singleton.GetInt(SaveKey("stars"), 0);
        m_isWon = GameSaveManager.Singleton.GetInt(SaveKey("won"), 0) != 0;
        m_wasEverPlayed = GameSaveManager.Singleton.GetInt(SaveKey("played"), 0) != 0;
    }

    /// <summary>
    /// Keeps the best stars; a level once won stays won.
    /// </summary>
    public void OnLevelPlayed(int stars, bool won)
    {
        m_wasEverPlayed = true;
        m_isWon = m_isWon || won;
        m_achievedStars = Math.Max(m_achievedStars, stars);
        SaveProgress();
    }

    public void OnBarrierCompleted()
    {
        m_isWon = true;
        m_wasEverPlayed = true;
        SaveProgress();
    }

    private void SaveProgress()
    {
        // A level outside the campaign (a contest's) keeps no progress.
        if (m_levelIdx < 0)
            return;

        GameSaveManager.Singleton.SetInt(SaveKey("stars"), m_achievedStars);
        GameSaveManager.Singleton.SetInt(SaveKey("won"), m_isWon ? 1 : 0);
        GameSaveManager.Singleton.SetInt(SaveKey("played"), m_wasEverPlayed ? 1 : 0);
        GameSaveManager.Singleton.Resave();
    }

    private string SaveKey(string what)
    {
        return "lvl_" + m_levelIdx + "_" + what;
    }
}
