/*
 * Runs a horizontal ScrollRect of CuteHorizontalListBtn items that settles on the item nearest the
 * viewport centre. Buttons are collected with AddButton and then laid out once by
 * OnAllButtonsAdded. Layout gives each button a normalized position from 0 to 1, in the same range
 * as the ScrollRect's horizontalNormalizedPosition. Each frame Update cancels any programmatic
 * scroll when the list is newly touched and then drives snapping through the ScrollRect velocity.
 * OnListMoved forwards position changes to the buttons so they scale and show or hide themselves.
 * ScrollListToElementCute animates to an item in a coroutine, and snapping waits while that
 * coroutine runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CuteHorizontalList : IClickableObject
{
	#region Serialized Data

	public ScrollRect	            m_scrollRect = null; // Serialized! Dont rename!
	public Transform	            m_scrollBar = null; // Serialized! Dont rename!

	#endregion

	#region Public Data

	/// <summary>
	/// Button width and gap are in the content's local units; PositionButtons places buttons from
	/// these, not from their RectTransform sizes.
	/// </summary>
	public float					m_buttonWidth = 2.0f;
	public float					m_buttonDist = 0.2f;

	/// <summary>
	/// Snap speeds are in ScrollRect velocity units; snapping only takes over once the free scroll
	/// speed drops below m_maxSnapVelocity.
	/// </summary>
	public float					m_maxSnapVelocity = 150.0f;
	public float					m_minSnapVelocity = 100.0f;
	public float					m_minOtherDirSpeedToSnap = 50.0f;

	#endregion

	#region Private Fields

	private List<CuteHorizontalListBtn>			m_buttons = new List<CuteHorizontalListBtn>(200);

	/// <summary>
	/// Viewport width captured at Start; it is used as the minimum content width and to pad both
	/// ends so the end buttons can be centred.
	/// </summary>
	private float								m_minScrollSizeDelta = 0.0f;

	/// <summary>
	/// Non-null while a ScrollToElementCoroutine runs; UpdateListSnap stays idle during that time
	/// so the two don't fight.
	/// </summary>
	private Coroutine							m_scrollingCoroutine = null;

	private bool								m_started = false;

	public bool									m_allButtonsArePresentAtStart = false;

	#endregion

	#region Mono Funcs

	public override void Start()
	{
		// Guarded because ScrollListToElement may call Start before Unity does.
		if(m_started)
			return;

		m_started = true;

		base.Start();

		m_minScrollSizeDelta = GetListWidth();

		if(m_allButtonsArePresentAtStart)
		{
			var children = GetComponentsInChildren<CuteHorizontalListBtn>();
			for(int i = 0; i < children.Length; ++i)
			{
				AddButton(children[i]);
			}
			OnAllButtonsAdded();
		}
	}

	#endregion

	#region Public Control

	public void AddButton(CuteHorizontalListBtn button)
	{
		m_buttons.Add(button);
	}

	public void OnAllButtonsAdded()
	{
		// Buttons are moved under the scroll content so they move with it, then laid out.
		for(var idx = 0; idx < m_buttons.Count; ++idx)
			m_buttons[idx].transform.SetParent(m_scrollRect.content.transform);

		PositionButtons();
	}

	#endregion

	#region Private Funcs

	void Update()
	{
		if(IsListJustTouched())
		{
			// A new touch halts both inertia and any programmatic scroll so the finger takes full
			// control.
			m_scrollRect.StopMovement();

			if(m_scrollingCoroutine != null)
			{
				StopCoroutine(m_scrollingCoroutine); // halt smooth/cute scroll to element
				m_scrollingCoroutine = null;
			}
		}

		UpdateListSnap();
	}

	private void UpdateListSnap()
	{
		
		// At least two buttons are needed because the element spacing below is read from buttons 0
		// and 1.
		if(m_buttons.Count < 2)
			return;

		if(IsListTouched())
			return;

		if(m_scrollingCoroutine != null)
			return;

		if(Mathf.Abs(m_scrollRect.velocity.x) >= m_maxSnapVelocity)
			return;

		var nearestBtn = GetButtonToSnapTo();
		var dn = nearestBtn.NormListPos - m_scrollRect.horizontalNormalizedPosition;

		// snap to nearest button
		m_scrollRect.StopMovement();

		var elemDist = m_buttons[1].NormListPos - m_buttons[0].NormListPos;
		// Speed rises from min to max as the offset grows to half the element spacing. For
		// example, with min 100, max 150, spacing 0.25 and dn 0.0625, the ratio is 0.0625/0.125 =
		// 0.5, so s = 125; larger offsets are clamped to max.
		var s = m_minSnapVelocity + (m_maxSnapVelocity - m_minSnapVelocity) * Mathf.Abs(dn)/(0.5f * elemDist);
		if(s > m_maxSnapVelocity)
			s = m_maxSnapVelocity;

		// v is roughly how far in normalized units one frame at speed s moves. For instance, 0.15
		// × 0.02 × 125 / 600 gives 0.000625. When the remaining offset is within that, the
		// position is set exactly instead of overshooting.
		var v = 0.15f * Time.deltaTime * s / GetListWidth();
		if(Mathf.Abs(dn) <= v)
		{
			m_scrollRect.horizontalNormalizedPosition = nearestBtn.NormListPos;
			m_scrollRect.StopMovement();

			return;
		}

		// Content velocity and normalized position run in opposite directions, so moving toward
		// the target needs a velocity of opposite sign to dn. Mathf.Sign gives 1 for zero.
		if(Mathf.Sign(dn) != Mathf.Sign(m_scrollRect.velocity.x))
		{
			if(Mathf.Abs(m_scrollRect.velocity.x) > m_minOtherDirSpeedToSnap)
				return;
		}

		// The negation turns the normalized offset into content velocity; ScrollRect inertia then
		// carries it until a later frame lands the exact snap.
		m_scrollRect.velocity = new Vector2(-Mathf.Sign(dn) * s, 0.0f);
	}

	private CuteHorizontalListBtn GetButtonToSnapTo()
	{
		var currpos = m_scrollRect.horizontalNormalizedPosition;

		// find nearest element to this position; none in an empty list
		var bestBtn = m_buttons.Count > 0 ? m_buttons[0] : null;
		// Linear search over normalized positions; ties keep the earlier button. Returns null for
		// an empty list, and callers that index the result assume buttons exist.
		for(var idx = 1; idx < m_buttons.Count; ++idx)
		{
			var btnn = Mathf.Abs(m_buttons[idx].NormListPos - currpos);
			var bestbtnn = Mathf.Abs(bestBtn.NormListPos - currpos);
			if(btnn < bestbtnn)
			{
				bestBtn = m_buttons[idx];
			}
		}

		return bestBtn;
	}

	public int GetClosestSelectedBtn()
	{
		var nearestBtn = GetButtonToSnapTo();
		for(var idx = 0; idx < m_buttons.Count; ++idx)
		{
			if(m_buttons[idx] == nearestBtn)
				return idx;
		}

		// Falls back to 0 when the list is empty.
		return 0;
	}

	#region Positioning

	void PositionButtons()
	{
		// Padding of half the viewport minus half a button on each side lets the first and last
		// button sit at the viewport centre.
		var edgeOffset = (m_minScrollSizeDelta - m_buttonWidth) * 0.5f;
		var totalWidth = m_buttonWidth * m_buttons.Count + m_buttonDist * (m_buttons.Count-1) + 2 * edgeOffset;

		// x starts at the centre of the first button, with content centred on 0. For example, with
		// viewport 10, width 2, gap 0.2 and 3 buttons: edge 4, total 14.4, x = -7.2 + 1 + 4 =
		// -2.2.
		var x = -totalWidth * 0.5f + m_buttonWidth*0.5f + edgeOffset; 
		if(totalWidth < m_minScrollSizeDelta)
			x += (m_minScrollSizeDelta - totalWidth) * 0.5f;

		// Span between the first and last button centres; in the example 14.4 - 8 - 2 = 4.4, with
		// buttons at -2.2, 0 and 2.2 mapping to 0, 0.5 and 1.
		var wholePosDelta = totalWidth - 2.0f * edgeOffset - m_buttonWidth;
		var wholePosStart = x;

		var totalHalfWidth = -2.0f * wholePosStart;
		// Button width and viewport width expressed in normalized list units, so buttons can test
		// visibility against the scroll position. In the example these are 2/4.4 and 10/4.4.
		var normItemWidth = m_buttonWidth / totalHalfWidth;
		var normVisRange = m_minScrollSizeDelta / totalHalfWidth;

		for(var idx = 0; idx < m_buttons.Count; ++idx)
		{
			var tsfrm = (RectTransform)m_buttons[idx].transform;
			tsfrm.anchoredPosition = new Vector3(x, 0, 0);
			// The first button gets 0 and the last gets 1, the same range as
			// horizontalNormalizedPosition. A single button gets 0.
			m_buttons[idx].NormListPos = wholePosDelta > 0 ? (x - wholePosStart)/wholePosDelta : 0.0f;
			m_buttons[idx].SetListParams(normItemWidth, normVisRange);

			x += m_buttonWidth + m_buttonDist;
		}

		var listWidth = totalWidth;
		// Content never shrinks below the viewport, and the scroll bar is hidden when there is
		// nothing to scroll.
		if(listWidth < m_minScrollSizeDelta)
		{
			listWidth = m_minScrollSizeDelta;
			if(m_scrollBar != null)
				m_scrollBar.gameObject.SetActive(false);
		}
		else
		{
			if(m_scrollBar != null)
				m_scrollBar.gameObject.SetActive(true);
		}

		m_scrollRect.content.sizeDelta = new Vector2(listWidth, m_scrollRect.content.sizeDelta.y);

		// Layout always starts with the first button centred.
		m_scrollRect.horizontalNormalizedPosition = 0.0f;
	}

	#endregion

	bool IsListTouched()
	{
		for (var idx = 0; idx < TDClickManager.m_Singleton.NumActiveTouches; ++idx)
		{
			if (TDClickManager.m_Singleton.GetTouchAtIdx(idx).last_pointer_obj == this)
				return true;
		}
		return false;
	}

	bool IsListJustTouched()
	{
		for (var idx = 0; idx < TDClickManager.m_Singleton.NumActiveTouches; ++idx)
		{
			if (TDClickManager.m_Singleton.GetTouchAtIdx(idx).last_pointer_obj == this)
			{
				// Only the first touch on this list is checked, and only a Began phase counts.
				return TDClickManager.m_Singleton.GetTouchAtIdx(idx).phase == TouchPhase.Began;
			}
		}
		return false;
	}

	float GetListWidth()
	{
		return ((RectTransform)m_scrollRect.transform).rect.width;
	}

	#endregion

	#region State Changes

	public void OnListMoved(Vector2 newPos)
	{
		// newPos.x is compared directly with button NormListPos values, so it must be the
		// normalized horizontal position.
		var btnWnd = GetButtonToSnapTo();

		for (var idx = 0; idx < m_buttons.Count; ++idx)
		{
			m_buttons[idx].OnListPositionChanged(newPos.x, btnWnd == m_buttons[idx]);
		}

		var nearestBtn = GetButtonToSnapTo();
		if(nearestBtn != null)
			nearestBtn.transform.SetAsLastSibling();
	}

	#endregion

	#region Scrolling To Element

	public void ScrollListToElement(int elemIdx)
	{
		if(!m_started)
			Start();

		// Jumps instantly with no coroutine; the index must be valid.
		m_scrollRect.horizontalNormalizedPosition = m_buttons[elemIdx].NormListPos;
	}

	public void ScrollListToElementCute(CuteHorizontalListBtn btn, float timePerButton)
	{
		ScrollListToElementCute(GetButtonIdx(btn), timePerButton);
	}

	public void ScrollListToElementCute(int elemIdx, float timePerButton)
	{
		if(m_scrollingCoroutine != null)
		{
			StopCoroutine(m_scrollingCoroutine); // halt prev smooth/cute scroll to element (smooth scroll can be negated by autosnapping)
			m_scrollingCoroutine = null;
		}
		
		var scrollDest = m_buttons[elemIdx].NormListPos;

		var scrollDist = scrollDest - m_scrollRect.horizontalNormalizedPosition;
		if(Mathf.Abs(scrollDist) < 0.0001f)
		{
			ScrollListToElement(elemIdx);
			return;
		}

		// Time is measured in list sectors of 1/count. For example, 5 buttons, a distance of 0.5
		// and 0.3 s per button give 0.5/0.2 × 0.3 = 0.75 s, so the speed is about 0.667 per
		// second.
		var buttonSectorDelta = 1.0f/m_buttons.Count;
		var totalTime = Mathf.Abs(scrollDist)/buttonSectorDelta * timePerButton;
		var scrollSpeed = scrollDist/totalTime;

		// Stored so a touch or a later call can stop this scroll, and UpdateListSnap is held off
		// while it runs.
		m_scrollingCoroutine = StartCoroutine(ScrollToElementCoroutine(scrollDest, scrollSpeed));
	}

	private IEnumerator ScrollToElementCoroutine(float scrollDest, float scrollSpeed)
	{
		while(true)
		{
			var move = scrollSpeed * Time.deltaTime;
			var scrollDist = scrollDest - m_scrollRect.horizontalNormalizedPosition;

			var finish = false;
			// The last step is clamped to the remaining distance so the scroll lands exactly on
			// the target and clears its handle.
			if(Mathf.Abs(scrollDist) < Mathf.Abs(move))
			{
				move = scrollDist;
				finish = true;
			}

			m_scrollRect.horizontalNormalizedPosition += move;

			if(finish)
			{
				m_scrollingCoroutine = null;
				yield break;
			}


			yield return null;
		}
	}

	#endregion

	#region Util

	public int GetButtonIdx(CuteHorizontalListBtn btn)
	{
		for (var idx = 0; idx < m_buttons.Count; ++idx)
		{
			if(m_buttons[idx] == btn)
				return idx;
		}

		// An unknown button also yields 0, so ScrollListToElementCute then targets the first
		// button.
		return 0;
	}

	#endregion
}
