/*
 * Companion that freezes one tapped ball that can be frozen and is not frozen yet. It always
 * reports itself useful, so it is never discarded for lack of targets.
 */
using UnityEngine;

public class CompanionFreez : CompanionBase 
{
    GameBall       m_selectedBall;
    public override void OnBallTappedWhileSelected(int x,int z)
    {
        GameBall ball = GameBoard.Singleton.GetBallOnPos(new Point2(x,z));

        if(!ball.CanBeFrozen())return;

        if(ball.IsFrozen()) return;

        m_selectedBall = ball;

        StartCompanionSequence(ball.transform.position);
    }

    protected override void PerformCompanionActionNow()
    {
        m_selectedBall.Freez();
    }

    /// <summary>
    /// Asks GameBoard to offer only unfrozen balls while this companion is selected.
    /// </summary>
    protected override bool OnlyUnFrozenInteractable()
    {
        return true;
    }

    public static bool DoesCompanionMakeStillSense(Tpe tpe)
    {
        return true;
    }

}
