/*
 * Companion that raises the combo multiplier of one tapped normal ball of a positive colour by 1.
 */
using UnityEngine;

public class CompanionIncMul : CompanionBase 
{
    GameBall       m_selectedBall;
    public override void OnBallTappedWhileSelected(int x,int z)
    {
        GameBall ball = GameBoard.Singleton.GetBallOnPos(new Point2(x,z));

        if(!GameBall.IsNormalColorBall(ball))return;

        if(!GameModeManager.Singleton.CurrGameMode.IsPositiveColor(ball.m_tpe))return;

        m_selectedBall = ball;

        StartCompanionSequence(ball.transform.position);
    }

    protected override void PerformCompanionActionNow()
    {
        m_selectedBall.ComboMul = m_selectedBall.ComboMul + 1;
    }
    /// <summary>
    /// Always true, so GameCompanionManager never drops this type as useless.
    /// </summary>
    public static bool DoesCompanionMakeStillSense(Tpe tpe)
    {
        return true;
    }
}
