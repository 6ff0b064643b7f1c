using System.Collections.Generic;

/// <summary>
/// Only sets of some colours, about half of those in play, give points; the others are collected
/// for nothing.
/// </summary>
public class GameModeSomeColorsGivePoints : GameModeBase
{
    private List<GameBall.Tpe> m_colorsThatGivePoints;

    public GameModeSomeColorsGivePoints(GameConfigData.GameModeDesc desc) : base(desc)
    {
        GetColorsThatGivePointsForFreePlayLvl(TDLevelManager.m_Singleton.m_lvl, out m_colorsThatGivePoints);
    }

    public List<GameBall.Tpe> ColorsThatGivePoints
    {
        get { return m_colorsThatGivePoints; }
    }

    /// <summary>
    /// With 4 colours 2 give points, with 5 colours 3.
    /// </summary>
    public static void GetColorsThatGivePointsForFreePlayLvl(CampaignLvl lvl, out List<GameBall.Tpe> colorsThatGivePoints)
    {
        colorsThatGivePoints = GetColorsForLevel(lvl, (lvl.NumColors + 1) / 2);
    }

    public override bool IsPositiveColor(GameBall.Tpe tpe)
    {
        return m_colorsThatGivePoints.Contains(tpe);
    }

    public override bool IsLoosingScoreCommon()
    {
        return true;
    }
}
