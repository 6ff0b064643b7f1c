using System.Collections.Generic;

/// <summary>
/// Only sets of the current colours give points, and the colours change after every tap: the next
/// ones are shown in advance and become current when the board settles.
/// </summary>
public class GameModeColorsChangeEachTap : GameModeBase
{
    public interface IGameModeColorsChangeListener : GameModeBase.IListener
    {
        void OnBoardIdle(List<GameBall.Tpe> currentBalls, List<GameBall.Tpe> nextBalls);
    }

    private List<GameBall.Tpe> m_colorsThatGivePoints;
    private List<GameBall.Tpe> m_nextColorsThatGivePoints;
    private List<IGameModeColorsChangeListener> m_listeners = new List<IGameModeColorsChangeListener>(1);
    private bool m_tappedSinceLastIdle;

    public GameModeColorsChangeEachTap(GameConfigData.GameModeDesc desc) : base(desc)
    {
        m_colorsThatGivePoints = DrawColors();
        m_nextColorsThatGivePoints = DrawColors();
    }

    public List<GameBall.Tpe> ColorsThatGivePoints
    {
        get { return m_colorsThatGivePoints; }
    }

    public List<GameBall.Tpe> NextColorsThatGivePoints
    {
        get { return m_nextColorsThatGivePoints; }
    }

    public void AddListener(IGameModeColorsChangeListener listener)
    {
        m_listeners.Add(listener);
    }

    public void RemoveListener(IGameModeColorsChangeListener listener)
    {
        m_listeners.Remove(listener);
    }

    /// <summary>
    /// About half of the colours in play, drawn from the level's seeded random.
    /// </summary>
    private List<GameBall.Tpe> DrawColors()
    {
        return GameRandomKeeper.GetRandomColors((NumColors + 1) / 2, NumColors);
    }

    public override void OnSetCollected(GameBoardMath.BoardSearchPieceSet set, int numDestrLifesTaken)
    {
        base.OnSetCollected(set, numDestrLifesTaken);
        m_tappedSinceLastIdle = true;
    }

    public override void OnBoardEnteredIdle()
    {
        base.OnBoardEnteredIdle();
        // The first settle of the board is not a tap.
        if (!m_tappedSinceLastIdle)
            return;

        m_tappedSinceLastIdle = false;
        m_colorsThatGivePoints = m_nextColorsThatGivePoints;
        m_nextColorsThatGivePoints = DrawColors();
        GameBoardMath.Singleton.UpdateDecoratorsOnAllGameBoardBalls();
        for (int i = 0; i < m_listeners.Count; i++)
            m_listeners[i].OnBoardIdle(m_colorsThatGivePoints, m_nextColorsThatGivePoints);
    }

    public override bool IsPositiveColor(GameBall.Tpe tpe)
    {
        return m_colorsThatGivePoints.Contains(tpe);
    }

    public override bool IsLoosingScoreCommon()
    {
        return true;
    }
}
