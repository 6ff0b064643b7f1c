/*
 * Popup for a free-play level whose reward is stamina. ShowForLevel opens the shared PopupWindow
 * and shows the reward. It also enables the finish button only once analytics records a finished
 * contest attempt; until then the contests button is prompted. A click on an unwon level requires
 * server time sync. It then plays feedback and, after a delay, adds stamina charges, completes the
 * barrier and refreshes the free-play screen. The popup then hides.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FreePlayContestsLevelWindow : MonoBehaviour, PopupWindow.Listner
{
	#region Serialized Data

	public AnimatedButton	m_finishedBtn = null; // Serialized! Dont rename!
	public AnimatedButton	m_contestsBtn = null; // Serialized! Dont rename!

	public Text				m_energyRewardText = null; // Serialized! Dont rename!

	public ParticleSystem	m_clickSystem = null; // Serialized! Dont rename!

	public PopupWindow		m_window = null; // Serialized! Dont rename!

	#endregion

	#region Private Data

	/// <summary>
	/// Set only by ShowForLevel; both the click handler and its coroutine read the level through
	/// it.
	/// </summary>
	int						m_currLvlIdx = -1; // don't update directly

	#endregion

	#region Public Control

	public static FreePlayContestsLevelWindow Singleton
	{
		get;
		private set;
	}

	protected void Awake()
	{
		Singleton = this;
	}

	void OnDestroy()
	{
		Singleton = null;
	}

	public void ShowForLevel(int levelIdx)
	{
		m_window.Show(string.Empty, listner: this);

		m_currLvlIdx = levelIdx;

		var lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
		var contestsAttempts = PlayerAnalyticsManager.Singleton.GetNumFinishedContestAttempts();
		bool isPrompted = contestsAttempts > 0;

		m_finishedBtn.interactable = isPrompted;
		m_contestsBtn.SetPrompedForInteractionState(!isPrompted);

		// reward text
		m_energyRewardText.text = "+" + GetEnergyReward(lvl).ToString();
	}

	#endregion

	#region Logic Control

	private int GetEnergyReward(CampaignLvl lvl)
	{
		if(lvl.IsWon)
			return 0;

		// Unwon levels pay their move count as stamina; won levels pay 0.
		return lvl.NumMoves;
	}

	#endregion

	#region Button Control

	public void OnFinishedClicked()
	{
		var lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
		if(!lvl.IsWon)
		{
			// Stamina is stored with time, so payout is refused with a popup until the clock is
			// synced with the server; nothing is credited and the window stays open.
			if(!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
			{
				SharedSoundsManager.Singleton.PlayButtonClick();
				ConfirmationPopup.Singleton.Show("time_not_synced", null, ConfirmationPopup.Mode.OK_Only);
				return;
			}

			SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.MenuCollectRewardSound, 1);
			
			// restart sys
			m_clickSystem.gameObject.SetActive(false);
			m_clickSystem.gameObject.SetActive(true);

			StartCoroutine(PerformClickActionDelayed(0.4f));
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

		// The level is re-read after the 0.4 s delay, so a level won in the meantime pays nothing.
		var lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
		if(!lvl.IsWon)
		{
			var reward = GetEnergyReward(lvl);
			// andStoreTime is passed as true, the same flag used by the link level window.
			CampaignManager.Singleton.AddStaminaCharges(reward, andStoreTime: true);
			lvl.OnBarrierCompleted();
			
			FreePlayScreenLogic.Singleton.OnBarrierUnlocked();
		}
		m_window.Hide();
	}

	public void OnContestsClicked()
	{
		// The popup closes before the contests window opens, so the two never show at once.
		m_window.Hide();

		SharedSoundsManager.Singleton.PlayButtonClick();
		FreePlayScreenLogic.Singleton.ShowContestsWindow();
	}

	#endregion

	#region Popup Spec

	public bool OnCloseWindowClicked()
	{
		return true;
	}

	#endregion
}
