/*
 * Quest that ends when an office produces m_resourceType. QuestInit subscribes CheckForQuestEnd to
 * the produced-resources event. Events for other types are ignored, and both QuestEnd and
 * OnDestroy unsubscribe the handler so it stops receiving events.
 */
using UnityEngine;

public class QuestProduceResource : Quest 
{
	public ResourceManager.ResourcesTypes m_resourceType;

	public override void QuestInit(bool fromload = false)
	{
		base.QuestInit (false);
		EventManager.Singleton.ProducedResourcesInOfficeEvent += CheckForQuestEnd;
	}

	protected override void OnDestroy ()
	{
		EventManager.Singleton.ProducedResourcesInOfficeEvent -= CheckForQuestEnd;
		base.OnDestroy ();
	}

	public void CheckForQuestEnd(object sender, System.EventArgs arg)
	{
		if(((EventManager.ProducedResourcesInOfficeEventArgs)arg).resourceTpe == m_resourceType)
		{
			QuestEnd();
		}
	}

	protected override void QuestEnd ()
	{
		EventManager.Singleton.ProducedResourcesInOfficeEvent -= CheckForQuestEnd;
		base.QuestEnd ();
	}
}
