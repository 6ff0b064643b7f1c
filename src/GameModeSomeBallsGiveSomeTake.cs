/*
 * Splits the level's colours into taking and giving lists when the mode is built. The base scoring
 * then asks GetScoreSignForSet about each collected set: a taking colour subtracts its points and
 * a giving colour adds them. GetDecoratorForColor marks the taking colours on the board.
 */
using System.Collections.Generic;

/// <summary>
/// Sets of the giving colours add their points, sets of the taking colours subtract them.
/// </summary>
public class GameModeSomeBallsGiveSomeTake : GameModeBase
{
    private List<GameBall.Tpe> m_givingBalls;
    private List<GameBall.Tpe> m_takingBalls;

    public GameModeSomeBallsGiveSomeTake(GameConfigData.GameModeDesc desc) : base(desc)
    {
        GetBallsForFreePlayLevel(TDLevelManager.m_Singleton.m_lvl, out m_givingBalls, out m_takingBalls);
    }

    public List<GameBall.Tpe> GivingBalls
    {
        get { return m_givingBalls; }
    }

    public List<GameBall.Tpe> TakingBalls
    {
        get { return m_takingBalls; }
    }

    /// <summary>
    /// Fewer colours take than give: 1 of 4, 2 of 5.
    /// </summary>
    public static void GetBallsForFreePlayLevel(CampaignLvl lvl, out List<GameBall.Tpe> givingBalls, out List<GameBall.Tpe> takingBalls)
    {
        // (NumColors - 1) / 2 sets how many colours take: 3 colours give 1, and 2 colours give 0,
        // so with 2 colours every colour gives.
        takingBalls = GetColorsForLevel(lvl, (lvl.NumColors - 1) / 2);
        givingBalls = new List<GameBall.Tpe>(lvl.NumColors);
        for (int i = 0; i < lvl.NumColors; i++)
        {
            // The colours in play are taken as the types numbered 0 to NumColors - 1, and each one
            // not drawn as taking is a giving colour.
            if (!takingBalls.Contains((GameBall.Tpe)i))
                givingBalls.Add((GameBall.Tpe)i);
        }
    }

    public override bool IsPositiveColor(GameBall.Tpe tpe)
    {
        return m_givingBalls.Contains(tpe);
    }

    protected override int GetScoreSignForSet(GameBall.Tpe tpe, int combo)
    {
        // A taking colour is checked first and subtracts. Any other type falls back to the giving
        // check, which returns 0 for a type that is in neither list.
        if (m_takingBalls.Contains(tpe))
            return -1;

        return IsPositiveColor(tpe) ? 1 : 0;
    }

    public override GameBall.Decorators GetDecoratorForColor(GameBall.Tpe tpe)
    {
        // Taking colours get the Subtracts mark, and every other type keeps the base mark.
        if (m_takingBalls.Contains(tpe))
            return GameBall.Decorators.Subtracts;

        return base.GetDecoratorForColor(tpe);
    }
}
