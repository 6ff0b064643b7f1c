/*
 * Companion that recolours one tapped, unfrozen, interactable ball to m_changeTo (Blue by
 * default). It destroys that ball and creates a new ball of the target colour in the same board
 * cell, carrying over a combo multiplier above 1.
 */
using UnityEngine;

public class CompanionChangeColor : CompanionBase 
{
    GameBall       m_selectedBall;
    public GameBall.Tpe m_changeTo = GameBall.Tpe.Blue;

    /// <summary>
    /// Taps on a ball that already has the target colour, or that is not interactable, are ignored
    /// and leave the companion selected.
    /// </summary>
    public override void OnBallTappedWhileSelected(int x,int z)
    {
        GameBall ball = GameBoard.Singleton.GetBallOnPos(new Point2(x,z));

        if(ball.m_tpe == m_changeTo)return;

        if(!ball.isInteractable)return;

        m_selectedBall = ball;

        StartCompanionSequence(ball.transform.position);
    }

    protected override void PerformCompanionActionNow()
    {
        int combo = m_selectedBall.ComboMul;

        Point2 ballBoardPos = m_selectedBall.BoardPos;

        m_selectedBall.DestroySelf();

        GameBall createdBall = GameBoard.Singleton.CreateBall(
            ballBoardPos.x,ballBoardPos.z,
            m_changeTo,0);

        // The fresh ball keeps its own default multiplier unless the old ball's multiplier
        // exceeded 1.
        if(combo > 1)
        {
            createdBall.ComboMul = combo;
        }

        m_selectedBall.ComboMul = m_selectedBall.ComboMul + 1;
    }

    protected override bool OnlyUnFrozenInteractable()
    {
        return true;
    }

    /// <summary>
    /// The target colour is Blue for every type except ChangeColorR, which uses Red. The companion
    /// is useless when that colour's index falls outside the mode's NumColors, or when the mode
    /// does not count it as positive.
    /// </summary>
    public static bool DoesCompanionMakeStillSense(Tpe tpe)
    {
        GameBall.Tpe ballType = GameBall.Tpe.Blue;

        if(tpe == Tpe.ChangeColorR)
        {
            ballType = GameBall.Tpe.Red;
        }

        if((int)ballType >=GameModeManager.Singleton.CurrGameMode.NumColors)
        {
            return false;
        }

        if(!GameModeManager.Singleton.CurrGameMode.IsPositiveColor(ballType))
        {
            return false;
        }

        return true;
    }
}
