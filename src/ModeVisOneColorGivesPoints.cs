/*
 * Shows a single ball of the scoring colour with a green tick.
 */
using UnityEngine;

public class ModeVisOneColorGivesPoints : ModeVisBase
{

    public ModeVisBall m_ball;

    public override void Start()
    {

        if (GameModeManager.Singleton == null)
        {
            return;
        }

        // Throws an InvalidCastException if the current mode is of another type.
        InitializeInternal(((GameModeOneColorGivePoints)GameModeManager.Singleton.CurrGameMode).ColorThatGivePoints);
    }

    public override void InitializeForFreePlayLvl(CampaignLvl lvl)
    {
        InitializeInternal(GameModeOneColorGivePoints.GetColorThatGivesPointsForFreePlayLvl(lvl));
    }

    private void InitializeInternal(GameBall.Tpe colorThatGivePoints)
    {
        m_ball.ShowWithAccesory(colorThatGivePoints, ModeVisBall.Accessories.GreenTick);

    }

}
