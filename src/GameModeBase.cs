using System.Collections.Generic;

/// <summary>
/// The rules of a level: how a collected set scores, the moves left and when the level ends. This
/// base is the plain mode, where every colour gives points and each tap costs a move; the other
/// modes change which sets score and how. It is driven by the board: Start, Update, the collection
/// and idle events.
/// </summary>
public class GameModeBase
{
    public enum GameModeType
    {
        AllBallsGivePoints,
        TimeMode,
        ColorsChangeEachTap,
        HighCombosGivePoints,
        OneColorGivePoints,
        OnlyBestMovesGivePoints,
        SomeBallsGiveSomeTake,
        SomeColorsGivePoints,
        DragBasicMode,
    }

    /// <summary>
    /// Something that follows a game mode, such as its picture in the HUD sign.
    /// </summary>
    public interface IListener
    {
    }

    private const int c_pointsPerBall = 10;
    /// <summary>
    /// A set of this size or more gets a bonus for each ball from here on: 5 balls give 20, 7 give
    /// 60.
    /// </summary>
    private const int c_minBallsForBonus = 5;
    private const int c_bonusPerBall = 20;
    private const int c_pointsPerBrickLife = 20;
    private const int c_secondChanceMoves = 5;

    protected int m_totalScore;
    protected int m_movesLeft;
    private GameConfigData.GameModeDesc m_desc;

    public GameModeBase(GameConfigData.GameModeDesc desc)
    {
        m_desc = desc;
        m_movesLeft = desc.numMoves;
    }

    public GameModeType Tpe
    {
        get { return m_desc.tpe; }
    }

    public int NumColors
    {
        get { return m_desc.numColors; }
    }

    public float Difficulty
    {
        get { return m_desc.difficulty; }
    }

    public int TotalScore
    {
        get { return m_totalScore; }
    }

    public bool GameFinished
    {
        get { return TDLevelManager.m_Singleton.LevelFinished; }
    }

    public virtual void Start()
    {
        HUDMovesCounter.Singleton.SetNumMoves(m_movesLeft);
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// A tap that collects is a move; the companion charges with it.
    /// </summary>
    public virtual void OnBallCollected()
    {
        m_movesLeft--;
        HUDMovesCounter.Singleton.SetNumMoves(m_movesLeft);
        GameCompanionManager.Singleton.OnMovePerformed();
    }

    public virtual void OnSetCollected(GameBoardMath.BoardSearchPieceSet set, int numDestrLifesTaken)
    {
        int points = GetPointsForNumBalls(set.pieces.Count);
        points += GetPointsForDestroyableBrick(numDestrLifesTaken);
        int bonusPoints = GetBonusPointsForSet(set.pieces.Count);
        points += bonusPoints;
        int combo = GetComboFromSet(set);

        int sign = GetScoreSignForSet(GameBall.TranslateToMostBasicType(GameBoard.Singleton.LastCollectionTpe), combo);
        if (sign == 0)
        {
            // The points are shown and then taken away again: the set gives nothing.
            SetStreakScore(points, combo, set.pieces.Count, bonusPoints, true);
            return;
        }

        SetStreakScore(points * sign, combo, set.pieces.Count, bonusPoints * sign, false);
        AddToTotalScore(points * sign, bonusPoints * sign, combo);
    }

    /// <summary>
    /// 1 when a set of that colour and combo gives its points, -1 when it takes them, 0 when it
    /// gives nothing.
    /// </summary>
    protected virtual int GetScoreSignForSet(GameBall.Tpe tpe, int combo)
    {
        return IsPositiveColor(tpe) ? 1 : 0;
    }

    /// <summary>
    /// Checked each time the board settles.
    /// </summary>
    public virtual void OnBoardEnteredIdle()
    {
        EndGameIfConditionsAreMet();
    }

    protected virtual void EndGameIfConditionsAreMet()
    {
        if (m_movesLeft <= 0)
            GameBoard.Singleton.EndGame();
    }

    /// <summary>
    /// A companion's action is free: it costs no move.
    /// </summary>
    public virtual void OnCompanionUsed()
    {
    }

    public virtual void StopGameMode()
    {
    }

    /// <summary>
    /// A lost level goes on with a few more moves.
    /// </summary>
    public virtual void GiveSecondChance()
    {
        m_movesLeft += c_secondChanceMoves;
        HUDMovesCounter.Singleton.SetNumMoves(m_movesLeft);
    }

    public virtual bool IsPositiveColor(GameBall.Tpe tpe)
    {
        return true;
    }

    public virtual bool CanCreateMultiplierOnBall(GameBall.Tpe tpe)
    {
        return IsPositiveColor(tpe);
    }

    /// <summary>
    /// Colours that give nothing carry the DoesNothing mark; pieces that are not plain colours
    /// carry none.
    /// </summary>
    public virtual GameBall.Decorators GetDecoratorForColor(GameBall.Tpe tpe)
    {
        if (tpe >= GameBall.Tpe.SpawnablesCount || IsPositiveColor(tpe))
            return GameBall.Decorators.None;

        return GameBall.Decorators.DoesNothing;
    }

    /// <summary>
    /// True where losing a set's points is part of the mode, so the HUD plays the milder sound.
    /// </summary>
    public virtual bool IsLoosingScoreCommon()
    {
        return false;
    }

    protected int GetPointsForNumBalls(int numBalls)
    {
        return numBalls * c_pointsPerBall;
    }

    protected int GetPointsForDestroyableBrick(int numLifesTaken)
    {
        return numLifesTaken * c_pointsPerBrickLife;
    }

    protected int GetBonusPointsForSet(int numBalls)
    {
        if (numBalls < c_minBallsForBonus)
            return 0;

        return (numBalls - c_minBallsForBonus + 1) * c_bonusPerBall;
    }

    /// <summary>
    /// Each piece of the set adds its multiplier above 1: a x2 ball and a x3 universal ball give
    /// x4.
    /// </summary>
    protected int GetComboFromSet(GameBoardMath.BoardSearchPieceSet set)
    {
        int combo = 1;
        for (int i = 0; i < set.pieces.Count; i++)
        {
            GameBall ball = GameBoard.Singleton.OrderedBalls[set.pieces[i].x, set.pieces[i].z];
            if (ball != null)
                combo += ball.ComboMul - 1;
        }
        return combo;
    }

    /// <summary>
    /// Shows a set's score on the HUD; points include the bonus, which the HUD shows on its own.
    /// </summary>
    protected void SetStreakScore(int points, int combo, int numBalls, int bonusPoints, bool scoreLost)
    {
        HUDScoreDisplayControl.Singleton.OnScoreIncreased(points - bonusPoints, combo, bonusPoints, numBalls, scoreLost);
        if (!scoreLost)
            TountsControl.Singleton.PlayTountIfNeeded(points * combo, combo, numBalls);
    }

    /// <summary>
    /// Points include the bonus; the total is the HUD's: points times combo (0 counts as 1), never
    /// below zero.
    /// </summary>
    protected void AddToTotalScore(int points, int bonusPoints, int combo)
    {
        m_totalScore += points * UnityEngine.Mathf.Max(1, combo);
        if (m_totalScore < 0)
            m_totalScore = 0;
    }

    /// <summary>
    /// Colours for a campaign level's mode: the same level always gets the same ones.
    /// </summary>
    protected static List<GameBall.Tpe> GetColorsForLevel(CampaignLvl lvl, int numColorsToGet)
    {
        return GameRandomKeeper.GetRandomColorsForCampaignMode(lvl.LevelIdx, numColorsToGet, lvl.NumColors);
    }
}
