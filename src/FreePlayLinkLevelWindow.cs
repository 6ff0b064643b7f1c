/*
 * Panel for a free-play level that opens an external link. ShowForLevel pushes this object as the
 * back-button listener and shows the level name, the link text and the stamina reward, with the
 * finish button pulsing only for unwon levels. The link text comes from localization keyed by the
 * board resource name. A click on an unwon level requires server time sync and plays particles. It
 * then opens the URL after a delay, credits stamina and completes the barrier. Every exit goes
 * through HideInternal, which removes the back listener and hides the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FreePlayLinkLevelWindow : MonoBehaviour, TDClickManager.BackListner
{
	#region Serialized Data

	public Text				m_levelName = null; // Serialized! Dont rename!
	public Text				m_linkText = null; // Serialized! Dont rename!

	public Text				m_energyRewardText = null; // Serialized! Dont rename!
	public Transform		m_energyRewardParent = null; // Serialized! Dont rename!

	public PingPongResizer	m_finishedBtnResizer = null; // Serialized! Dont rename!

	public ParticleSystem	m_clickSystem = null; // Serialized! Dont rename!

	#endregion

	#region Private Data

	int						m_currLvlIdx = -1; // don't update directly
	/// <summary>
	/// Fetched in Awake from the same GameObject; Show and Hide go through it with no animation.
	/// </summary>
	HidablePanel			m_panel = null;

	#endregion

	#region Public Control

	public static FreePlayLinkLevelWindow Singleton
	{
		get;
		private set;
	}

	protected void Awake()
	{
		Singleton = this;
		m_panel = GetComponent<HidablePanel>();
	}

	void OnDestroy()
	{
		Singleton = null;
	}

	public void ShowForLevel(int levelIdx)
	{
		// Makes the system back button close this panel while it is open; HideInternal undoes it.
		TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(this);
		m_panel.Show(HidablePanel.AnimMode.None);

		m_currLvlIdx = levelIdx;

		var lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);

		// level name
		m_levelName.text = lvl.LocalizedName.Replace("\\n", "\n");

		// Link url
		m_linkText.text = LinkFromBoardResource(lvl.BoardResourceName);

		// energy reward
		m_energyRewardText.text = "+" + GetEnergyReward(lvl).ToString();
		// The reward row is hidden once the level is won, since it would read +0.
		m_energyRewardParent.gameObject.SetActive(!lvl.IsWon);

		// button anim
		if(lvl.IsWon)
			m_finishedBtnResizer.Disable();
		else
			m_finishedBtnResizer.Enable();
	}

	string LinkFromBoardResource(string resourceName)
	{
		string str;
		// Falls back to the raw resource name when no localized string exists.
		if(LocalizationSystem.m_Singleton.GetLocalizedStringIfExists(resourceName, out str))
			return str;

		return resourceName;
	}

	#endregion

	#region Logic Control

	private int GetEnergyReward(CampaignLvl lvl)
	{
		if(lvl.IsWon)
			return 0;

		return lvl.NumMoves;
	}

	#endregion

	#region Button Control

	public void OnOpenLinkClicked()
	{
		var lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
		if(!lvl.IsWon)
		{
			// Stamina is stored with time, so an unwon level can't be claimed before the clock
			// syncs; a popup is shown and the panel stays open.
			if(!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
			{
				SharedSoundsManager.Singleton.PlayButtonClick();
				ConfirmationPopup.Singleton.Show("time_not_synced", null, ConfirmationPopup.Mode.OK_Only);
				return;
			}

			SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.MenuCollectRewardSound, 1);
			
			// restart sys
			m_clickSystem.Play();

			// The longer 1.2 s delay lets the particles play before the app hands off to the
			// browser.
			StartCoroutine(PerformClickActionDelayed(1.2f));
		}
		else
		{
			SharedSoundsManager.Singleton.PlayButtonClick();
			StartCoroutine(PerformClickActionDelayed(0.0f));
		}
	}

	private IEnumerator PerformClickActionDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);

		var lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
		var url = LinkFromBoardResource(lvl.BoardResourceName);
		if(!url.StartsWith("http"))
			url = "http://" + url;

		Application.OpenURL(url);
		
		// Give reward
		{
			// The won state is read before OnBarrierCompleted changes it. The reward call runs
			// even for won levels, where it adds 0 charges.
			var wasWon = lvl.IsWon;
			var reward = GetEnergyReward(lvl);
			CampaignManager.Singleton.AddStaminaCharges(reward, andStoreTime: true);
			lvl.OnBarrierCompleted();
			// Map buttons are refreshed so the barrier shows as finished and the next level opens.
			if(!wasWon)
				FreePlayScreenLogic.Singleton.OnBarrierUnlocked();
		}

		HideInternal();
		yield break;
	}

	// TDClickManager.BackListner
	public void OnBackClicked()
	{
		OnBackButtonClicked();
	}

	public void OnBackButtonClicked()
	{
		SharedSoundsManager.Singleton.PlayButtonClick();

		HideInternal();
	}

	private void HideInternal()
	{
		// Removes this listener so the back button goes to whatever was below it again.
		TDClickManager.m_Singleton.RemoveBackButtonListnerFromTop(this);
		m_panel.Hide(HidablePanel.AnimMode.None);
	}

	#endregion
}
