/// <summary>
/// The goal of a contest level: every score counts, the best one goes to the contest.
/// </summary>
public class GameConditionContest : GameConditionBase
{
    public override EConditionTpe Tpe
    {
        get { return EConditionTpe.Contest; }
    }

    public static bool CanApplyForThisPuzzle()
    {
        return InformationExchanger.Singleton.m_nextContestTpe == InformationExchanger.ContestTypes.Contest;
    }
}
