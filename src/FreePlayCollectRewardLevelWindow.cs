/*
 * Popup for a free-play level whose reward is crystals. ShowForLevel opens the shared PopupWindow
 * with this object as listener and shows the reward. ShowForLevel also enables the finish button
 * only when analytics reports at least one collected reward; otherwise it prompts the menu button.
 * OnFinishedClicked plays feedback and then, after a delay, credits the reward and completes the
 * barrier in PerformClickActionDelayed. The popup hides afterwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FreePlayCollectRewardLevelWindow : MonoBehaviour, PopupWindow.Listner
{
	#region Serialized Data

	public AnimatedButton	m_finishedBtn = null; // Serialized! Dont rename!
	public AnimatedButton	m_menuBtn = null; // Serialized! Dont rename!

	public Text				m_rewardText = null; // Serialized! Dont rename!

	public ParticleSystem	m_clickSystem = null; // Serialized! Dont rename!

	public PopupWindow		m_window = null; // Serialized! Dont rename!

	#endregion

	#region Private Data

	/// <summary>
	/// Set only by ShowForLevel; the click handlers and the coroutine read the level through it.
	/// </summary>
	int						m_currLvlIdx = -1; // don't update directly

	#endregion

	#region Public Control

	public static FreePlayCollectRewardLevelWindow Singleton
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
		var rewardsCollected = PlayerAnalyticsManager.Singleton.GetNumRewardsCollected();
		// Leaving the finish button non-interactable until a reward was ever collected, and
		// prompting the menu button instead, steers the player to the rewards window first.
		bool isPrompted = rewardsCollected > 0;

		m_finishedBtn.interactable = isPrompted;
		m_menuBtn.SetPrompedForInteractionState(!isPrompted);

		// reward text
		m_rewardText.text = "+" + GetRewardAmount(lvl).ToString();
	}

	#endregion

	#region Logic Control

	private int GetRewardAmount(CampaignLvl lvl)
	{
		if(lvl.IsWon)
			return 0;

		// An unfinished level pays its move count; once won it pays 0, so the reward can't be
		// collected twice.
		return lvl.NumMoves;
	}

	#endregion

	#region Button Control

	public void OnFinishedClicked()
	{
		var lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
		if(!lvl.IsWon)
		{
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

		// The level is re-read after the delay, so its won state is checked at payout time rather
		// than at click time.
		var lvl = CampaignManager.Singleton.GetLevel(m_currLvlIdx);
		if(!lvl.IsWon)
		{
			var reward = GetRewardAmount(lvl);
			CompanionManager.Singleton.AddCrystals(reward);
			lvl.OnBarrierCompleted();
			
			FreePlayScreenLogic.Singleton.OnBarrierUnlocked();
		}
		m_window.Hide();
	}

	public void OnRewardsClicked()
	{
		m_window.Hide();

		SharedSoundsManager.Singleton.PlayButtonClick();
		FreePlayScreenLogic.Singleton.ShowRewardsWindow();
	}

	#endregion

	#region Popup Spec

	/// <summary>
	/// Returns true without any other action.
	/// </summary>
	public bool OnCloseWindowClicked()
	{
		return true;
	}

	#endregion
}
