/*
 * Companion that thaws one tapped frozen ball after the fly-in; while it is selected, GameBoard
 * offers only frozen balls. It stays useful while the 7 by 7 grid holds a frozen ball or a
 * DestroyableBrickFreezing.
 */
using UnityEngine;

public class CompanionUnfreez : CompanionBase 
{
    GameBall       m_selectedBall;
    public override void OnBallTappedWhileSelected(int x,int z)
    {
        GameBall ball = GameBoard.Singleton.GetBallOnPos(new Point2(x,z));

        if(!ball.IsFrozen())return;

        m_selectedBall = ball;

        StartCompanionSequence(ball.transform.position);
    }

    protected override void PerformCompanionActionNow()
    {
        m_selectedBall.Unfreez();
    }

    /// <summary>
    /// Checks the coordinates against the board first, so positions outside it are ignored; balls
    /// that are not frozen are left alone.
    /// </summary>
    void UnfreezBall(int x,int z)
    {
        if(!GameBoardMath.Singleton.IsOnBoard(x,z))return;

        GameBall ball = GameBoard.Singleton.GetBallOnPos(new Point2(x,z));

        if(!ball.IsFrozen())return;

        ball.Unfreez();
    }

    protected override bool OnlyFrozenInteractable()
    {
        return true;
    }
    public static bool DoesCompanionMakeStillSense(Tpe tpe)
    {
        for(int x=0;x<7;x++)
        {
            for(int z=0;z<7;z++)
            {
                if(GameBoard.Singleton.OrderedBalls[x,z] == null)continue;

                // A freezing brick counts even if no ball is frozen yet.
                if(GameBoard.Singleton.OrderedBalls[x,z].m_tpe == GameBall.Tpe.DestroyableBrickFreezing)
                {
                    return true;
                }

                if(GameBoard.Singleton.OrderedBalls[x,z].IsFrozen())
                {
                    return true;
                }
            }
        }

        return false;
    }
}
