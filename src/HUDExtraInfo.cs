/*
 * HUD add-ons register with HUDTotalScoreCounter in Start and override the empty hooks. The
 * WallStreet variant resets its progress bar to zero on Initialize and animates it to each new
 * score over half a second.
 */
using UnityEngine;

public class HUDExtraInfoBase : MonoBehaviour, HUDTotalScoreCounter.ExtraListener
{
	public virtual void Start()
	{
		HUDTotalScoreCounter.Singleton.AddExtraListener(this);
	}
	public virtual void Initialize() { }
	public virtual void UpdateExtraHUDInfo() { }
	public virtual void UpdateExtraHUDInfo(float score) { }
}

public class HUDExtraInfoWallStreet : HUDExtraInfoBase
{
	public WallStreetProgressVis m_progressVis;
	
	// Use this for initialization
	override public void Start ()
	{
		// Calling base.Start is what registers this listener.
		base.Start();
	}
	
	override public void Initialize()
	{
		m_progressVis.SetScoreWithoutAnim(0.0f);
	}
	
	override public void UpdateExtraHUDInfo(float score)
	{
		m_progressVis.AnimateTo(score, 0.5f);
	}
}
