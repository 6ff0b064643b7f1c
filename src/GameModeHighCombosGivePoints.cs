/// <summary>
/// Only sets with a multiplier of at least the required combo give points.
/// </summary>
public class GameModeHighCombosGivePoints : GameModeBase
{
    private int m_requiredCombo;

    public GameModeHighCombosGivePoints(GameConfigData.GameModeDesc desc) : base(desc)
    {
        m_requiredCombo = GetRequiredComboForFreePlayLevel(TDLevelManager.m_Singleton.m_lvl);
    }

    public int RequiredCombo
    {
        get { return m_requiredCombo; }
    }

    /// <summary>
    /// x2, or x3 for a hard level.
    /// </summary>
    public static int GetRequiredComboForFreePlayLevel(CampaignLvl lvl)
    {
        return lvl.IsHardLevel ? 3 : 2;
    }

    protected override int GetScoreSignForSet(GameBall.Tpe tpe, int combo)
    {
        return combo >= m_requiredCombo ? 1 : 0;
    }

    public override bool IsLoosingScoreCommon()
    {
        return true;
    }
}
