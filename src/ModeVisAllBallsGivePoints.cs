/*
 * Shows one ball per colour used by the mode, casting colours 0 to numColors-1 to GameBall.Tpe. It
 * hides the remaining slots and re-centers the row.
 */
using UnityEngine;

public class ModeVisAllBallsGivePoints : ModeVisBase
{
    public ModeVisBall[] m_balls;

    public override void Start()
    {
        // Without a game manager, for example in a free-play preview, InitializeForFreePlayLvl is
        // expected to fill the balls instead.
        if (GameModeManager.Singleton == null)
        {
            return;
        }

        InitializeInternal(GameModeManager.Singleton.CurrGameMode.NumColors);
    }

    public override void InitializeForFreePlayLvl(CampaignLvl lvl)
    {
        InitializeInternal(lvl.NumColors);
    }

    private void InitializeInternal(int numColors)
    {
        // numColors must not exceed m_balls.Length.
        for (int i = 0; i < numColors; ++i)
        {
            m_balls[i].ShowWithAccesory((GameBall.Tpe)i, ModeVisBall.Accessories.None);
        }
        for (int i = numColors; i < m_balls.Length; ++i)
        {
            m_balls[i].gameObject.SetActive(false);
        }

        // Uses the first CenteringLayout found among the children, including inactive ones.
        GetComponentsInChildren<CenteringLayout>(true)[0].RearrangeChildren();
    }
}
