/*
 * Wraps the AdsManager component on the same prefab object as a persistent singleton that decides
 * when rewarded ads may be offered, picks their rewards and relays their outcome. ShowdAdd stores
 * one listener and passes itself to AdsManager, whose success or fail callback is then forwarded
 * to that listener. Each success also increments a saved count of watched ads.
 */
using System;
using UnityEngine;

public class GameAdsManager : MonoBehaviour, AdsManager.Listner
{
	public interface Listner
	{
		void OnAddShowSuccess();

		void OnAddShowFail();
	}

	private static bool s_CreatingInstance = false;

	private static GameAdsManager m_singleton = null;

	private GameAdsManager.Listner m_listner;

	private int m_totalDisplayAds;

	private AdsManager m_adsManager;

	public static GameAdsManager Singleton
	{
		get
		{
			if (GameAdsManager.m_singleton == null)
			{
				GameAdsManager.s_CreatingInstance = true;
				GameObject original = (GameObject)Resources.Load("AdsManager");
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original);
				GameAdsManager.m_singleton = (GameAdsManager)gameObject.GetComponent(typeof(GameAdsManager));
				GameAdsManager.m_singleton.Initialize();
				GameAdsManager.s_CreatingInstance = false;
			}
			return GameAdsManager.m_singleton;
		}
	}

	private void Awake()
	{
		if (!GameAdsManager.s_CreatingInstance && GameAdsManager.m_singleton != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		// The kept instance is disabled as a behaviour; its methods still work when called
		// directly.
		base.enabled = false;
	}

	public void Initialize()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.m_adsManager = base.GetComponent<AdsManager>();
		this.m_totalDisplayAds = GameSaveManager.Singleton.GetInt("total_disp_ads", 0);
	}

	private void OnDrawGizmos()
	{
		if (!Application.isPlaying)
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}

	public bool ShouldShowAdd()
	{
		// Both gates must pass: either the debug option is on or the campaign level at the
		// configured index is won, and AdsManager must report an ad ready. CanShowAdInGame checks
		// only the second gate.
		return (GameVersionManager.Singleton.IsDebugOptionEnabled(GameVersionManager.EDebugOptions.ADS_FROM_FIRST_LEVEL) || CampaignManager.Singleton.GetLevel(GameConfigManager.Singleton.ConfigData.m_showAdsAfterLvlIdx).IsWon) && this.m_adsManager.IsAddRead();
	}

	public bool CanShowAdInGame()
	{
		return this.m_adsManager.IsAddRead();
	}

	public int GetEnergyRewardForNextAdd()
	{
		// -1 means no energy reward. Players with at least the configured number of charges never
		// get one. Players with none roll against the no-energy probability, and all others roll
		// against the normal one; e.g. a probability of 0.3 grants the reward on about 30% of
		// calls.
		if (CampaignManager.Singleton.NumStaminaCharges >= GameConfigManager.Singleton.ConfigData.m_adsEnergyRewardIfEnergyBelow)
		{
			return -1;
		}
		if (CampaignManager.Singleton.NumStaminaCharges == 0)
		{
			if (UnityEngine.Random.Range(0f, 1f) < GameConfigManager.Singleton.ConfigData.m_adEnergyRewardProbabIfNoEnergy)
			{
				return GameConfigManager.Singleton.ConfigData.m_adsEnergyRewardNumber;
			}
		}
		else if (UnityEngine.Random.Range(0f, 1f) < GameConfigManager.Singleton.ConfigData.m_adEnergyRewardProbab)
		{
			return GameConfigManager.Singleton.ConfigData.m_adsEnergyRewardNumber;
		}
		return -1;
	}

	public int GetPowerupRewardForNextAdd()
	{
		return PowerupsManager.Singleton.GetRandomLesserPowerupId();
	}

	public void ShowdAdd(GameAdsManager.Listner listner)
	{
		// The listener stays set after its callback and is replaced by the next call.
		this.m_listner = listner;
		PlayerAnalyticsManager.Singleton.OnAddStarted();
		this.m_adsManager.ShowRewardedAd(this);
	}

	public void OnAddShowSuccess()
	{
		if (this.m_listner != null)
		{
			this.m_listner.OnAddShowSuccess();
		}
		this.m_totalDisplayAds++;
		// The running total is saved at once, so it survives restarts.
		GameSaveManager.Singleton.SetInt("total_disp_ads", this.m_totalDisplayAds);
		GameSaveManager.Singleton.Resave();
		PlayerAnalyticsManager.Singleton.OnAddWatched();
	}

	public void OnAddShowFail()
	{
		if (this.m_listner != null)
		{
			this.m_listner.OnAddShowFail();
		}
	}
}
