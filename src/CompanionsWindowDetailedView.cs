/*
 * Shows the detail panel for one companion type: its description, how many move icons it gets, and
 * either an owned state with a "want it" toggle or a buy button with a price. A list button calls
 * ShowForCompanion, which remembers that button and forwards its type to the overload that fills
 * the panel. Buying goes through OnUnlockClicked, which charges crystals and unlocks through
 * CompanionManager. It then plays the buy button's exit animation and redraws the panel one second
 * later. The redrawn panel finds the companion unlocked and shows the owned state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CompanionsWindowDetailedView : MonoBehaviour
{
	#region Serialized Fields

	public Text				m_description = null; // Serialized! Dont rename!
	public Text				m_priceText = null; // Serialized! Dont rename!
	public AnimatedButton	m_buyButton = null; // Serialized! Dont rename!

	public Transform		m_alreadyOwnedParent = null; // Serialized! Dont rename!

	public Transform[]		m_movesElements = null; // Serialized! Dont rename!
	public CenteringLayout	m_movesLayout = null; // Serialized! Dont rename!

	public CompanionsWindow m_window = null; // Serialized! Dont rename!

	public Toggle			m_wantItToggle = null; // Serialized! Dont rename!

	public AlphaAnim[]		m_alphaAnimsToRestart = null; // Serialized! Dont rename!

	#endregion

	#region Private Members

	/// <summary>
	/// Set only by the button overload of ShowForCompanion; OnUnlockClicked plays its unlock
	/// effect, so a purchase relies on a button having been shown first.
	/// </summary>
	CompanionsWindowCompanion	m_displayedForBtn = null;
	/// <summary>
	/// Starts at Count as a "nothing shown yet" value; every click and refresh acts on this stored
	/// type.
	/// </summary>
	CompanionBase.Tpe			m_displayedForCompanion = CompanionBase.Tpe.Count;

	Color						m_initialPriceColor = Color.white;
	public Color				m_notEnoughCrystalsColor = Color.white;

	bool						m_started = false;

	#endregion

	#region Unity Funcs

	void Start()
	{
		if(m_started)
			return;
		
		m_started = true;

		// The inspector colour is captured once so it can be restored after the price was tinted
		// for too few crystals.
		m_initialPriceColor = m_priceText.color;
	}


	#endregion

	#region Public Control

	public void ShowForCompanion(CompanionsWindowCompanion companion)
	{
		m_displayedForBtn = companion;
		ShowForCompanion(companion.m_tpe, restartAlphaAnims: true);
	}

	public void ShowForCompanion(CompanionBase.Tpe tpe, bool restartAlphaAnims)
	{
		// Start may not have run yet when the window opens, and the initial price colour must be
		// captured before the price is coloured below.
		if(!m_started)
			Start();

		SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.CompanionScrollSound);

		m_displayedForCompanion = tpe;

		m_description.text = CompanionManager.Singleton.GetLocalizedCompanionDescription(m_displayedForCompanion);

		// update moves
		{
			var numMoves = CompanionManager.Singleton.GetCompanionUseInterval(m_displayedForCompanion);
			for(var idx = 0; idx < m_movesElements.Length; ++idx)
			{
				// The first numMoves icons are active and the rest hidden. For example, an
				// interval of 3 with five icons leaves icons 0 to 2 active.
				m_movesElements[idx].gameObject.SetActive(idx < numMoves);
			}

			m_movesLayout.RearrangeChildren(); // reposition
		}

		// update to owned or buy
		if(CompanionManager.Singleton.IsCompanionUnlocked(m_displayedForCompanion))
		{
			// OnUsedToggleChanged compares against the manager before acting, so setting isOn here
			// to the stored state causes no sound or write.
			m_wantItToggle.isOn = CompanionManager.Singleton.IsCompanionUsed(m_displayedForCompanion);

			m_buyButton.gameObject.SetActive(false);
			m_alreadyOwnedParent.gameObject.SetActive(true);
		}
		else
		{
			// After a purchase the button is left non-interactable with its Exit animation played.
			// Cycling the object off and on re-runs its enable handling before it is shown again
			// for a locked companion.
			if(!m_buyButton.interactable)
				m_buyButton.gameObject.SetActive(false);

			m_buyButton.gameObject.SetActive(true);
			m_buyButton.interactable = true;

			m_alreadyOwnedParent.gameObject.SetActive(false);

			var cost = CompanionManager.Singleton.GetCompanionCost(m_displayedForCompanion);
			m_priceText.text = cost.ToString();
			// The price is shown red-ish (m_notEnoughCrystalsColor) only when the cost exceeds the
			// crystals; an exact match keeps the normal colour.
			if(cost > CompanionManager.Singleton.NumCrystals)
				m_priceText.color = m_notEnoughCrystalsColor;
			else
				m_priceText.color = m_initialPriceColor;

		}

		if(restartAlphaAnims)
		{
			for(int i = 0; i < m_alphaAnimsToRestart.Length; ++i)
			{
				m_alphaAnimsToRestart[i].StartAnim();
			}
		}
	}

	#endregion

	#region Buttons Handling

	public void OnUnlockClicked()
	{
		SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ButtonAppearEffect);
		SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RaysSelected);

		var price = CompanionManager.Singleton.GetCompanionCost(m_displayedForCompanion);
		// The check is repeated at click time because crystals may have changed since the panel
		// was drawn; on failure a popup is shown and nothing is charged.
		if(price > CompanionManager.Singleton.NumCrystals)
			ConfirmationPopup.Singleton.Show("not_enough_crystals", null, ConfirmationPopup.Mode.OK_Only);
		else
		{
			CompanionManager.Singleton.SubtractCrystals(price);
			CompanionManager.Singleton.UnlockCompanion(m_displayedForCompanion);
			m_window.OnCompanionUnlocked(m_displayedForCompanion);
			m_displayedForBtn.PlayUnlockEffect();

			m_buyButton.GetComponent<Animator>().Play("Exit", 0, 0);
			m_buyButton.interactable = false;

			// The delayed redraw runs after the exit animation. It sees the companion unlocked,
			// hides the buy button and shows the owned part without restarting the alpha
			// animations.
			StartCoroutine(UpdateControlDelayed(1.0f));

			PlayerAnalyticsManager.Singleton.OnCompanionUnlocked(m_displayedForCompanion);
		}
	}

	IEnumerator UpdateControlDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);
		ShowForCompanion(m_displayedForCompanion, restartAlphaAnims: false);
	}

	public void OnUsedToggleChanged(bool selected)
	{
		// Acts only when the requested state differs from the stored one, so repeated or
		// programmatic toggle events don't replay the sound or rewrite the setting.
		if(CompanionManager.Singleton.IsCompanionUsed(m_displayedForCompanion) != selected)
		{
			SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ButtonAppearEffect);
			CompanionManager.Singleton.SetCompanionUsed(m_displayedForCompanion, selected);
		}
	}

	#endregion
}
