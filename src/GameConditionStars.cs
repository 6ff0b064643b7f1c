/// <summary>
/// The usual goal: the level is won with at least one star.
/// </summary>
public class GameConditionStars : GameConditionBase
{
    public override EConditionTpe Tpe
    {
        get { return EConditionTpe.AchieveStars; }
    }

    public override bool IsMet()
    {
        return TDLevelManager.m_Singleton.m_lvl.GetStarsForScore(GameModeManager.Singleton.CurrGameMode.TotalScore) > 0;
    }
}
