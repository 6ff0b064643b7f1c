using System.Collections.Generic;

/// <summary>
/// Only the best moves count: the total is the sum of the highest move scores, and a move that
/// does not make that list gives nothing.
/// </summary>
public class GameModeOnlyBestMovesGivePoints : GameModeBase
{
    private const int c_numBestMoves = 3;

    /// <summary>
    /// Highest first, at most c_numBestMoves entries.
    /// </summary>
    private List<int> m_bestMovesScores = new List<int>(c_numBestMoves + 1);

    public GameModeOnlyBestMovesGivePoints(GameConfigData.GameModeDesc desc) : base(desc)
    {
    }

    public List<int> BestMovesScores
    {
        get { return m_bestMovesScores; }
    }

    public override void OnSetCollected(GameBoardMath.BoardSearchPieceSet set, int numDestrLifesTaken)
    {
        int points = GetPointsForNumBalls(set.pieces.Count);
        points += GetPointsForDestroyableBrick(numDestrLifesTaken);
        int bonusPoints = GetBonusPointsForSet(set.pieces.Count);
        points += bonusPoints;
        int combo = GetComboFromSet(set);

        int moveScore = points * combo;
        int place = 0;
        while (place < m_bestMovesScores.Count && m_bestMovesScores[place] >= moveScore)
            place++;
        if (place >= c_numBestMoves)
        {
            SetStreakScore(points, combo, set.pieces.Count, bonusPoints, true);
            return;
        }

        m_bestMovesScores.Insert(place, moveScore);
        if (m_bestMovesScores.Count > c_numBestMoves)
            m_bestMovesScores.RemoveAt(c_numBestMoves);

        // The HUD gets what the total gained: the move less the one it pushed out of the list.
        int newTotal = 0;
        for (int i = 0; i < m_bestMovesScores.Count; i++)
            newTotal += m_bestMovesScores[i];
        int gained = newTotal - m_totalScore;
        SetStreakScore(gained, 1, set.pieces.Count, 0, false);
        AddToTotalScore(gained, 0, 1);
    }

    public override bool IsLoosingScoreCommon()
    {
        return true;
    }
}
