/*
 * Accepts only DestroyableBrick and DestroyableBrickFreezing balls as targets. After the fly-in,
 * the target collects itself and GameBoard is told that a ball was removed outside its normal
 * flow. Usefulness comes from a scan of the 7 by 7 OrderedBalls grid for either type.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Collects one tapped destroyable brick, then lets the board react to the gap.
/// </summary>
public class CompanionDestroyIce : CompanionBase 
{
    GameBall       m_selectedBall;
    public override void OnBallTappedWhileSelected(int x,int z)
    {
        GameBall ball = GameBoard.Singleton.GetBallOnPos(new Point2(x,z));

        // Any other ball type is ignored, and the companion stays selected.
        if(!GetInteractableBallTpesStatic().Contains(ball.m_tpe))return;

        m_selectedBall = ball;

        StartCompanionSequence(ball.transform.position);
    }

    protected override void PerformCompanionActionNow()
    {
        m_selectedBall.CollectSelf();

        GameBoard.Singleton.OnBallRemovedFromBoardExternal();
    }

    /// <summary>
    /// A new array is built on each call. It is the single list of valid targets, used both for
    /// taps and for the usefulness scan.
    /// </summary>
    protected static GameBall.Tpe[] GetInteractableBallTpesStatic()
    {
        System.Collections.Generic.List<GameBall.Tpe> colors = new System.Collections.Generic.List<GameBall.Tpe>(10);

        colors.Add(GameBall.Tpe.DestroyableBrick);
        colors.Add(GameBall.Tpe.DestroyableBrickFreezing);

        return colors.ToArray();
    }

    public static bool DoesCompanionMakeStillSense(Tpe tpe)
    {
        GameBall.Tpe[] colors = GetInteractableBallTpesStatic();

        // The grid bounds are fixed at 7 by 7; empty cells are null and skipped.
        for(int x=0;x<7;x++)
        {
            for(int z=0;z<7;z++)
            {
                if(GameBoard.Singleton.OrderedBalls[x,z] == null)continue;

                if(colors.Contains(GameBoard.Singleton.OrderedBalls[x,z].m_tpe))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
