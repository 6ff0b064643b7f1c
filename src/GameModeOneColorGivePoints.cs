/*
 * Picks one scoring colour from the level's seeded colours when the mode is built. Every check
 * that goes through IsPositiveColor then treats only that colour as positive, so sets of any other
 * colour score nothing.
 */
using System.Collections.Generic;

/// <summary>
/// Only sets of one colour give points; the others are collected for nothing.
/// </summary>
public class GameModeOneColorGivePoints : GameModeBase
{
    private GameBall.Tpe m_colorThatGivePoints;

    public GameModeOneColorGivePoints(GameConfigData.GameModeDesc desc) : base(desc)
    {
        // This reads the level already set on TDLevelManager, so that level must be loaded before
        // the mode is built.
        m_colorThatGivePoints = GetColorThatGivesPointsForFreePlayLvl(TDLevelManager.m_Singleton.m_lvl);
    }

    public GameBall.Tpe ColorThatGivePoints
    {
        get { return m_colorThatGivePoints; }
    }

    public static GameBall.Tpe GetColorThatGivesPointsForFreePlayLvl(CampaignLvl lvl)
    {
        return GetColorsForLevel(lvl, 1)[0];
    }

    public override bool IsPositiveColor(GameBall.Tpe tpe)
    {
        return tpe == m_colorThatGivePoints;
    }

    public override bool IsLoosingScoreCommon()
    {
        return true;
    }
}
