/*
 * Quest that ends when a collectable of m_resourceType is collected. QuestInit subscribes
 * CheckForQuestEnd to the collect event. Any event with a different resource type is ignored, and
 * QuestEnd or OnDestroy unsubscribes the handler.
 */
using UnityEngine;

public class QuestGatherCollectable : Quest 
{
	public ResourceManager.ResourcesTypes m_resourceType;

	public override void QuestInit(bool fromload = false)
	{
		base.QuestInit (false);
		EventManager.Singleton.CollectableCollect += CheckForQuestEnd;
	}

	protected override void OnDestroy ()
	{
		EventManager.Singleton.CollectableCollect -= CheckForQuestEnd;
		base.OnDestroy ();
	}

    public void CheckForQuestEnd(object sender, System.EventArgs arg)
	{
		if(((EventManager.CollectableCollectEventArgs)arg).resourceTpe == m_resourceType)
		{
            QuestEnd();
		}
	}

	protected override void QuestEnd ()
	{
		EventManager.Singleton.CollectableCollect -= CheckForQuestEnd;
		base.QuestEnd ();
	}
}
