/*
 * A list item base class that scales itself by its distance from the list's scroll position and
 * switches itself on and off by visibility. Through virtual hooks it reports when it first becomes
 * visible, becomes visible or hidden, reaches full size, and becomes or stops being the snap
 * target. CuteHorizontalList sets NormListPos and SetListParams during layout. Both recompute the
 * item's normalized extent, so they may be called in either order. After that it calls
 * OnListPositionChanged whenever the list moves.
 */
using UnityEngine;

public class CuteHorizontalListBtn : MonoBehaviour
{
    #region Public Control

    public float								m_elemSizeMin = 0.6f;
	public float								m_elemSizeMax = 1.0f;

	#endregion

	#region Private Control

	private float								m_normListPos = 0.0f;

	private float								m_halfListVisRange = 0.0f;
	private float								m_halfListElemSize = 0.0f;

	private float								m_listPosMin = 0.0f;
	private float								m_listPosMax = 0.0f;

	/// <summary>
	/// Edge-tracking flags so each hook fires once per transition rather than every frame.
	/// </summary>
	private bool								m_wasEverVisible = false;
	private bool								m_wasFullyVisible = false;
	private bool								m_wasSnapTarget = false;

	#endregion

	#region List Params Control

    public float NormListPos
	{
		get{return m_normListPos;}
		set
		{
			m_normListPos = value;
			OnListParamsChanged();
		}
	}

	#endregion

	#region Scale Logic

	public void OnListPositionChanged(float newListPosNorm, bool isCurrentSnapTarget)
	{
		var wasVisible = IsElemVisible(newListPosNorm);

		// Checked before activation, so OnFirstTimeVisible runs while the object may still be
		// inactive.
		if(wasVisible && !m_wasEverVisible)
		{
			OnFirstTimeVisible();
			m_wasEverVisible = true;
		}

		if(gameObject.activeSelf != wasVisible)
		{
			if(wasVisible)
				OnVisible();
			else
				OnVisibleLost();

			// The item's own GameObject is deactivated when out of view, so Unity stops updating
			// it until the list brings it back.
			gameObject.SetActive(wasVisible);
		}
		
		if(m_wasSnapTarget)
		{
			if(!isCurrentSnapTarget)
				OnStoppedsToBeSnapTarget();
		}
		else
		{
			if(isCurrentSnapTarget)
				OnStartedToBeSnapTarget();
		}

		m_wasSnapTarget = isCurrentSnapTarget;

		if(!wasVisible)
			return;

		var disp = Mathf.Abs(NormListPos - newListPosNorm);
		
		// Scale falls linearly from max at the centre to min at half the visible range. For
		// example, with half-range 1.135, disp 0.5, min 0.6 and max 1.0, the scale is 0.6 + 0.4 ×
		// (1 - 0.44) ≈ 0.824.
		var scale = m_elemSizeMin + (m_elemSizeMax - m_elemSizeMin) * (1.0f - disp/m_halfListVisRange);
		if(scale < m_elemSizeMin)
			scale = m_elemSizeMin;

		// The last 1% snaps to full size so float jitter near the centre doesn't toggle the
		// fully-visible events.
		if(scale >= m_elemSizeMax * 0.99f)
		{
			scale = m_elemSizeMax;

			if(!m_wasFullyVisible)
			{
				OnFullyVisible();
				m_wasFullyVisible = true;
			}
		}
		else
		{
			if(m_wasFullyVisible)
			{
				m_wasFullyVisible = false;
				OnFullyVisibleLost();
			}			
		}

		transform.localScale = new Vector3(scale, scale, scale);
	}

	public void SetListParams(float listElemSize, float listVisRange)
	{
		m_halfListVisRange = 0.5f * listVisRange;
		m_halfListElemSize = 0.5f * listElemSize;

		OnListParamsChanged();
	}

	private void OnListParamsChanged()
	{
		m_listPosMin = NormListPos - m_halfListElemSize;
		m_listPosMax = NormListPos + m_halfListElemSize;
	}

	private bool IsElemVisible(float listPos)
	{
		// Visible when the item's extent overlaps the window of half the visible range on each
		// side of listPos.
		if(m_listPosMin > listPos + m_halfListVisRange)
			return false;

		if(m_listPosMax < listPos - m_halfListVisRange)
			return false;

		return true;
	}

	#endregion

	#region Virtual Funcs & Control

	protected void CallFirstTimeVisibleOnNextVisibility()
	{
		// Resets the first-visibility state; an already active item gets the hook at once, and a
		// hidden one gets it when it next appears.
		m_wasEverVisible = false;
		if(gameObject.activeSelf)
		{
			OnFirstTimeVisible();
			m_wasEverVisible = true;
		}
	}

	protected virtual void OnFirstTimeVisible()
	{
	}

	protected virtual void OnFullyVisible()
	{		
	}

	protected virtual void OnFullyVisibleLost()
	{		
	}

	protected virtual void OnVisible()
	{
	}

	protected virtual void OnVisibleLost()
	{
	}

	protected virtual void OnStartedToBeSnapTarget()
	{
	}

	protected virtual void OnStoppedsToBeSnapTarget()
	{
	}

	#endregion
}
