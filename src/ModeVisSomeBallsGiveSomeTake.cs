/*
 * Lays out slots with the giving balls first and then the taking balls. The giving slots are
 * deactivated, the taking slots show their colour with a Minus accessory and the remaining slots
 * are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModeVisSomeBallsGiveSomeTake : ModeVisBase
{
    public ModeVisBall[] m_balls;

    public override void Start()
    {
        if (GameModeManager.Singleton == null)
        {
            return;
        }

        GameModeSomeBallsGiveSomeTake mode = GameModeManager.Singleton.CurrGameMode as GameModeSomeBallsGiveSomeTake;

        InitializeInternal(mode.GivingBalls, mode.TakingBalls);
    }

    public override void InitializeForFreePlayLvl(CampaignLvl lvl)
    {
        List<GameBall.Tpe> givingBalls;
        List<GameBall.Tpe> takingBalls;
        GameModeSomeBallsGiveSomeTake.GetBallsForFreePlayLevel(lvl, out givingBalls, out takingBalls);

        InitializeInternal(givingBalls, takingBalls);
    }

    private void InitializeInternal(List<GameBall.Tpe> givingBalls, List<GameBall.Tpe> takingBalls)
    {
        // Example: with 2 giving, 3 taking and 6 slots, slots 0 and 1 are hidden, slots 2 to 4
        // show takingBalls[0..2] and slot 5 is hidden.
        for (int i = 0; i < givingBalls.Count; ++i)
        {
            m_balls[i].gameObject.SetActive(false);
        }

        // The combined count must not exceed m_balls.Length.
        for (int i = givingBalls.Count; i < givingBalls.Count + takingBalls.Count; ++i)
        {
            m_balls[i].gameObject.SetActive(true);
            m_balls[i].ShowWithAccesory(takingBalls[i - givingBalls.Count], ModeVisBall.Accessories.Minus);
        }

        for (int i = givingBalls.Count + takingBalls.Count; i < m_balls.Length; ++i)
        {
            m_balls[i].gameObject.SetActive(false);
        }
        GetComponentsInChildren<CenteringLayout>(true)[0].RearrangeChildren();
    }
}
