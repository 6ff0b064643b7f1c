/*
 * Keeps the stamina count and recharge timer labels current every frame from CampaignManager and
 * the game config. It shows placeholders until time is synced with the server. In infinite-stamina
 * mode it shows the time left in that mode. Otherwise it shows the count, with a countdown only
 * while below the configured maximum. Colours flag zero and over-maximum counts. Awake and
 * OnDestroy publish and clear a static Singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyCounter : MonoBehaviour
{
	#region Public Control

	public Text				m_staminaAmountText = null; // Serialized! Dont rename!
	public Text				m_timerText = null; // Serialized! Dont rename!

	public Transform		m_staminaSubtractVisSpawnPlace = null; // Serialized! Dont rename!

	public Color			m_noStaminaColor = Color.red;
	public Color			m_overStaminaColor = Color.red;
	public Color			m_infiniteStaminaColor = Color.red;
	/// <summary>
	/// Private, so they are not set in the inspector; Start copies them from the labels and they
	/// serve as the values restored each frame.
	/// </summary>
	Color					m_normalStaminaColor = Color.green;
	Color					m_normalTimerColor = Color.white;

	public Color			m_infiniteTimerColor = Color.green;

	#endregion

	#region Private Fields

	public static EnergyCounter Singleton
	{
		get;
		private set;
	}

	#endregion

	#region Mono Behaviour

	void Awake()
	{
		Singleton = this;
	}

	void Start()
	{
		m_normalStaminaColor = m_staminaAmountText.color;
		m_normalTimerColor = m_timerText.color;

		UpdateTimeAndStamina();
	}

	void OnDestroy()
	{
		Singleton = null;
	}

	void Update()
	{
		UpdateTimeAndStamina();
	}

	#endregion

	#region Private Funcs

	void UpdateTimeAndStamina()
	{
		// Without server time the timers can't be trusted, so only "--" is shown and the timer is
		// hidden.
		if(!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
		{
			m_staminaAmountText.text = "--";
			m_timerText.gameObject.SetActive(false);

			return;
		}

		if(CampaignManager.Singleton.IsInfiniteStamina)
		{
			m_staminaAmountText.text = ":)";
			m_staminaAmountText.color = m_infiniteStaminaColor;

			m_timerText.color = m_infiniteTimerColor;
			m_timerText.text = MyFunctions.TimeSpan2StrMinutesNoSuffixes(CampaignManager.Singleton.GetInfiniteStaminaTimeLeft());
			m_timerText.gameObject.SetActive(true);
		}
		else
		{
			var numStamina = CampaignManager.Singleton.NumStaminaCharges;
			var maxStamina = GameConfigManager.Singleton.ConfigData.numStaminaCharges;

			m_staminaAmountText.text = numStamina.ToString();
			// The normal colour is reset every frame first, so the zero and over-maximum colours
			// below only last while their condition holds.
			m_staminaAmountText.color = m_normalStaminaColor;

			// colors and timer -------

			if(numStamina >= maxStamina)
			{
				// timer label
				m_timerText.gameObject.SetActive(false);

				// color
				if(numStamina > maxStamina)
				{
					// player collected lots of stamin in infinite stamina mode and later it run out
					m_staminaAmountText.color = m_overStaminaColor;
				}
			}
			else
			{
				// timer label
				m_timerText.gameObject.SetActive(true);

				m_timerText.text = CampaignManager.Singleton.GetTimeTillNextStaminaRechargeString();
				m_timerText.color = m_normalTimerColor;
				// Only an exact zero turns red, which is reachable because counts at or above the
				// maximum take the other branch.
				if(numStamina == 0)
				{
					m_staminaAmountText.color = m_noStaminaColor;
				}
			}
		}
	}

	#endregion
}
