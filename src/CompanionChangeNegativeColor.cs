/*
 * Companion that turns a tapped ball of a non-positive colour, together with the set
 * GameBoardMath.GetBallsSet returns from that cell, into one randomly picked positive colour. Each
 * affected normal-colour ball is destroyed and recreated in place, keeping a combo multiplier
 * above 1. A spawned effect marks every replaced ball except the tapped one.
 */
using UnityEngine;

public class CompanionChangeNegativeColor : CompanionBase 
{
    GameBall       m_selectedBall;
    public SelfDestroyer m_changeBallFXPrefab;
    public override void OnBallTappedWhileSelected(int x,int z)
    {
        GameBall ball = GameBoard.Singleton.GetBallOnPos(new Point2(x,z));

        // Only normal colour balls whose colour the mode does not count as positive are accepted
        // as targets.
        if(!GameBall.IsNormalColorBall(ball))return;

        if(GameModeManager.Singleton.CurrGameMode.IsPositiveColor(ball.m_tpe))return;

        m_selectedBall = ball;

        StartCompanionSequence(ball.transform.position);
    }

    protected override void PerformCompanionActionNow()
    {
        GameBoardMath.BoardSearchPieceSet sameColoredBalls =
            GameBoardMath.Singleton.GetBallsSet(
                GameBoard.Singleton.OrderedBalls,
                new Point2(m_selectedBall.BoardPos.x,m_selectedBall.BoardPos.z));

        // One colour is picked for the whole set, so all replaced balls end up matching.
        GameBall.Tpe newTpe = GetRandomPositivesColor(m_selectedBall.m_tpe);

        for(int i=0;i<sameColoredBalls.pieces.Count;i++)
        {
            GameBall ball = GameBoard.Singleton.GetBallOnPos(sameColoredBalls.pieces[i]);

            // Pieces of the set that are not normal colour balls are left untouched.
            if(!GameBall.IsNormalColorBall(ball)) continue;

            int combo = ball.ComboMul;

            if(ball != m_selectedBall)
            {
                // The effect is placed one unit lower on z than the ball it marks.
                SelfDestroyer fx = Instantiate(m_changeBallFXPrefab,
                ball.transform.position + new Vector3(0,0,-1),Quaternion.identity);

                fx.gameObject.SetActive(true);
            }

            ball.DestroySelf();

            GameBall createdBall = GameBoard.Singleton.CreateBall(
                sameColoredBalls.pieces[i].x,
                sameColoredBalls.pieces[i].z,
                newTpe,0);

            if(combo > 1)
            {
                createdBall.ComboMul = combo;
            }
        }
    }

    /// <summary>
    /// Collects the positive colours among the first NumColors types, and drops exclude only when
    /// another choice remains. Example: with positives Blue and Red and exclude Red, the result is
    /// Blue. With a single positive colour, that colour is returned even if it equals exclude.
    /// </summary>
    protected GameBall.Tpe GetRandomPositivesColor(GameBall.Tpe exclude)
    {
        System.Collections.Generic.List<GameBall.Tpe> colors = new System.Collections.Generic.List<GameBall.Tpe>(5);

        for(int i=0;i<GameModeManager.Singleton.CurrGameMode.NumColors;i++)
        {
            GameBall.Tpe tpe = (GameBall.Tpe)i;

            if(GameModeManager.Singleton.CurrGameMode.IsPositiveColor(tpe))
            {
                colors.Add(tpe);
            }
        }

        if(colors.Count > 1)
        {
            colors.Remove(exclude);    
        }

        return colors[Random.Range(0,colors.Count)];
    }

    /// <summary>
    /// Returns true as soon as any of the first NumColors types is non-positive, meaning a valid
    /// target colour can exist.
    /// </summary>
    public static bool DoesCompanionMakeStillSense(Tpe tpe)
    {
        GameBall.Tpe ballType = GameBall.Tpe.Blue;
        
        for(int i=0;i<GameModeManager.Singleton.CurrGameMode.NumColors;i++)
        {
            ballType = (GameBall.Tpe)i;
            if(!GameModeManager.Singleton.CurrGameMode.IsPositiveColor(ballType))
            {
                return true;
            }
        }

        return false;
    }
}
