/// <summary>
/// Base for game-end conditions, each of which reports its type and whether it is met (true by
/// default). CreateBestMatchingCondition prefers a contest condition, then destroy-ice, and
/// otherwise falls back to stars.
/// </summary>
public abstract class GameConditionBase
{
    public enum EConditionTpe : int
    {
        AchieveStars,
        DestroyIce,
        Contest,
    }

    public abstract EConditionTpe Tpe
    {
        get;
    }

    public virtual bool IsMet()
    {
        return true;
    }
    
    public static GameConditionBase CreateBestMatchingCondition()
    {
        if (GameConditionContest.CanApplyForThisPuzzle())
            return new GameConditionContest();

        if (GameConditionDestroyIce.CanApplyForThisPuzzle())
            return new GameConditionDestroyIce();

        return new GameConditionStars();
    }
}
