/// <summary>
/// The mode of the drag board (GameBoardPad): a drag that moves a ball is a move and may last
/// CurrDragTotalTime seconds, its timer showing after CurrBallDragTimerDelay. The runs it makes,
/// and those falling balls make after it, form a streak: the n-th set of a streak scores n times.
/// </summary>
public class GameModeDragBasicMode : GameModeBase
{
    private const float c_ballDragTimerDelay = 2f;
    private const float c_dragTotalTime = 5f;

    private bool m_streakActive;
    private int m_setsInStreak;

    public GameModeDragBasicMode(GameConfigData.GameModeDesc desc) : base(desc)
    {
    }

    public float CurrBallDragTimerDelay
    {
        get { return c_ballDragTimerDelay; }
    }

    public float CurrDragTotalTime
    {
        get { return c_dragTotalTime; }
    }

    public void OnBallMoveStarted()
    {
        m_movesLeft--;
        HUDMovesCounter.Singleton.SetNumMoves(m_movesLeft);
    }

    public void BeginStreakIfNotActive()
    {
        if (m_streakActive)
            return;

        m_streakActive = true;
        m_setsInStreak = 0;
    }

    public void EndStreak()
    {
        m_streakActive = false;
    }

    public void OnSetCollected(GameBoardMathPad.BoardSearchPieceSet set)
    {
        m_setsInStreak++;
        int points = GetPointsForNumBalls(set.pieces.Count);
        SetStreakScore(points, m_setsInStreak, set.pieces.Count, 0, false);
        AddToTotalScore(points, 0, m_setsInStreak);
    }
}
