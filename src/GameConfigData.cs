using System;

/// <summary>
/// The game's tuning values, kept in the GameConfigManager prefab: companions, powerups, crystals,
/// energy, ads, contest rewards and the game mode configurations that levels pick by number.
/// </summary>
[Serializable]
public class GameConfigData
{
    [Serializable]
    public class CompanionData
    {
        public CompanionBase.Tpe tpe;
        public int price;
        /// <summary>
        /// Moves needed to charge the companion once.
        /// </summary>
        public int useInterval;
    }

    /// <summary>
    /// A game mode configuration: its type and how hard the refill is. A level picks one by its
    /// ModeConfigNumber and adds its own moves and colours.
    /// </summary>
    [Serializable]
    public class GameModeDesc
    {
        public GameModeBase.GameModeType tpe = GameModeBase.GameModeType.AllBallsGivePoints;
        /// <summary>
        /// Passed to GameBoardMath.GetBallForPosWithDifficulty: above 0 the refill favours the
        /// colours already common on the board.
        /// </summary>
        public float difficulty;
        public int numMoves;
        public int numColors;

        public GameModeDesc ForLevel(CampaignLvl lvl)
        {
            GameModeDesc desc = (GameModeDesc)MemberwiseClone();
            desc.numMoves = lvl.NumMoves;
            desc.numColors = lvl.NumColors;
            return desc;
        }
    }

    public CompanionData[] CompanionsData = new CompanionData[0];
    public GameModeDesc[] GameModes = new GameModeDesc[] { new GameModeDesc() };

    public int startPowerupsNumber = 1;
    /// <summary>
    /// Crystals granted for each powerup used in a level, by the number already used; the last
    /// entry repeats.
    /// </summary>
    public int[] crystalsForPowerups = new int[] { 1 };
    public int powerupSpawnUniversalsAmount = 3;
    public int powerupSpawnUniversalsCombo = 2;
    public int crystalsForStarBarrier = 10;

    public int numStaminaCharges = 5;
    public int staminaRechargeSeconds = 1800;

    public string logosServerPath = string.Empty;

    public int m_showAdsAfterLvlIdx = 3;
    public int m_adsEnergyRewardIfEnergyBelow = 3;
    public int m_adsEnergyRewardNumber = 1;
    public float m_adEnergyRewardProbab = 0.5f;
    public float m_adEnergyRewardProbabIfNoEnergy = 1f;
    public int m_adsPowerupRewardNumber = 1;

    /// <summary>
    /// Powerups for the daily ranking, by place from 1; places past the table get none.
    /// </summary>
    public int[] powerupsForRankPlaces = new int[0];

    public int GetNumPowerupsForRankPlace(int rank)
    {
        if (rank < 1 || rank > powerupsForRankPlaces.Length)
            return 0;

        return powerupsForRankPlaces[rank - 1];
    }

    /// <summary>
    /// The mode configuration of that number; an unknown number falls back to the first.
    /// </summary>
    public GameModeDesc GetGameModeDesc(int modeConfigNumber)
    {
        if (modeConfigNumber < 0 || modeConfigNumber >= GameModes.Length)
            return GameModes[0];

        return GameModes[modeConfigNumber];
    }
}
