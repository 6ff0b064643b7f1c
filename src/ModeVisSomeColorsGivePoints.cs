/*
 * Shows the colours that do not give points, each with a red cross, packed from slot 0 upward. The
 * colour list comes from the live mode or is computed for a free-play level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModeVisSomeColorsGivePoints : ModeVisBase
{
    public ModeVisBall[] m_balls;

    public override void Start()
    {
        if (GameModeManager.Singleton == null)
        {
            return;
        }

        GameModeSomeColorsGivePoints mode = GameModeManager.Singleton.CurrGameMode as GameModeSomeColorsGivePoints;

        InitializeInternal(mode.NumColors, mode.ColorsThatGivePoints);
    }

    public override void InitializeForFreePlayLvl(CampaignLvl lvl)
    {
        List<GameBall.Tpe> colorsThatGivePoints;
        GameModeSomeColorsGivePoints.GetColorsThatGivePointsForFreePlayLvl(lvl, out colorsThatGivePoints);

        InitializeInternal(lvl.NumColors, colorsThatGivePoints);
    }

    private void InitializeInternal(int numColors, List<GameBall.Tpe> colorsThatGivePoints)
    {
        for (int i = 0; i < m_balls.Length; ++i)
        {
            m_balls[i].gameObject.SetActive(false);
        }

        // Example: with numColors 5 and scoring colours {0, 3}, slots 0, 1 and 2 show colours 1, 2
        // and 4.
        int slot = 0;
        for (int i = 0; i < numColors; ++i)
        {
            GameBall.Tpe tpe = (GameBall.Tpe)i;
            if (!colorsThatGivePoints.Contains(tpe))
            {
                m_balls[slot].gameObject.SetActive(true);
                m_balls[slot].ShowWithAccesory(tpe, ModeVisBall.Accessories.RedCross);
                ++slot;
            }
        }

        // Re-centers the row after the slot count has changed.
        GetComponentsInChildren<CenteringLayout>(true)[0].RearrangeChildren();
    }
}
