/*
 * Quest that finishes when the decoration sales-department minigame reports the end of the phase
 * stored in m_questForDecorationPhase. QuestInit subscribes CheckForQuestEnd to the phase-end
 * event. QuestEnd and OnDestroy both unsubscribe it, so the handler stops running once the quest
 * is over or the object is gone.
 */
using UnityEngine;

public class QuestDecorateSalesDept : Quest
{
	public DecorateSalesDeptMinigameFloor.DecorationPhase m_questForDecorationPhase;
    private DecorateSalesDeptMinigameFloor m_decoSalesDeptFloor;

    public override void QuestInit(bool fromload = false)
	{
		base.QuestInit (false);
		EventManager.Singleton.DecorationSalesDeptPhaseEndEvent += CheckForQuestEnd;
	}

    public override bool IsQuestValid()
    {
        // The quest can only be offered once a floor of the decoration minigame type has been
        // built in the tower.
        return TowerManager.Singleton.IsFloorOfTypeBuild(FloorTypes.DecorateSalesDeptMinigameFloor);
    }

    public void CheckForQuestEnd(object sender, System.EventArgs phase)
	{
		// The event must carry DecorationSalesDeptPhaseEndEventArgs; any other EventArgs type
		// makes this cast throw.
		if(m_questForDecorationPhase == ((EventManager.DecorationSalesDeptPhaseEndEventArgs)phase).decophase)
		{
			QuestEnd(); 
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		EventManager.Singleton.DecorationSalesDeptPhaseEndEvent -= CheckForQuestEnd;
	}

	protected override void QuestEnd ()
	{
		EventManager.Singleton.DecorationSalesDeptPhaseEndEvent -= CheckForQuestEnd;
		base.QuestEnd ();
	}
}
