using System;
using UnityEngine;

/// <summary>
/// The campaign: its levels with the player's progress, and the energy (stamina) that playing a
/// level costs. Energy refills by one charge each staminaRechargeSeconds of server time while below
/// the maximum; both are saved. It creates itself from the "CampaignManager" prefab in Resources
/// on first use and lives across scenes.
/// </summary>
public class CampaignManager : MonoBehaviour
{
    private static CampaignManager m_singleton = null;

    public CampaignLvl[] m_levels = new CampaignLvl[0];

    private const string c_staminaChargesKey = "stamina_charges";
    private const string c_staminaTimeKey = "stamina_recharge_time";
    private const string c_infiniteStaminaEndKey = "infinite_stamina_end";
    /// <summary>
    /// What PeriodicFeatureTimerCharges.LoadDateTime returns for a key never saved.
    /// </summary>
    private static readonly DateTime c_notSavedDate = new DateTime(2012, 12, 24, 4, 46, 32);

    private int m_numStaminaCharges;
    /// <summary>
    /// When the last charge came in; the next one comes a recharge period later.
    /// </summary>
    private DateTime m_lastRechargeTime;

    public static CampaignManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("CampaignManager"));
                m_singleton = go.GetComponent<CampaignManager>();
                DontDestroyOnLoad(go);
                m_singleton.LoadFromSave();
            }
            return m_singleton;
        }
    }

    private void LoadFromSave()
    {
        for (int i = 0; i < m_levels.Length; i++)
            m_levels[i].LoadProgress(i);

        // A first start begins with full energy.
        m_numStaminaCharges = GameSaveManager.Singleton.GetInt(c_staminaChargesKey, GameConfigManager.Singleton.ConfigData.numStaminaCharges);
        m_lastRechargeTime = PeriodicFeatureTimerCharges.LoadDateTime(c_staminaTimeKey);
    }

    public CampaignLvl GetLevel(int levelIdx)
    {
        return m_levels[levelIdx];
    }

    /// <summary>
    /// The number shown for a level: barriers are not counted, so the level after the first
    /// barrier at index 5 is level 5.
    /// </summary>
    public int GetRealLevelNumberForLvlIdx(int levelIdx)
    {
        int number = 0;
        for (int i = 0; i <= levelIdx && i < m_levels.Length; i++)
        {
            if (!m_levels[i].IsBarrier)
                number++;
        }
        return number;
    }

    public int GetTotalStarsAchieved()
    {
        int stars = 0;
        for (int i = 0; i < m_levels.Length; i++)
            stars += m_levels[i].AchievedStars;
        return stars;
    }

    #region Stamina

    public int NumStaminaCharges
    {
        get
        {
            UpdateStaminaRecharge();
            return m_numStaminaCharges;
        }
    }

    public bool IsInfiniteStamina
    {
        get { return GetInfiniteStaminaTimeLeft() > TimeSpan.Zero; }
    }

    /// <summary>
    /// Time left of an infinite-energy period; zero when none runs or the clock is not synced.
    /// </summary>
    public TimeSpan GetInfiniteStaminaTimeLeft()
    {
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
            return TimeSpan.Zero;

        TimeSpan left = PeriodicFeatureTimerCharges.LoadDateTime(c_infiniteStaminaEndKey) - TimeManagerTD.Singleton.GetCurrDateTime();
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    public void SubtractStaminaCharge()
    {
        UpdateStaminaRecharge();
        // Leaving the maximum starts the refill period now.
        if (m_numStaminaCharges >= GameConfigManager.Singleton.ConfigData.numStaminaCharges)
            m_lastRechargeTime = TimeManagerTD.Singleton.GetCurrDateTime();

        m_numStaminaCharges = Math.Max(0, m_numStaminaCharges - 1);
        SaveStamina();
    }

    /// <summary>
    /// Gifts may take the energy above the maximum; the refill then waits until it is below again.
    /// </summary>
    public void AddStaminaCharges(int amount, bool andStoreTime)
    {
        UpdateStaminaRecharge();
        m_numStaminaCharges += amount;
        if (andStoreTime)
            SaveStamina();
    }

    public string GetTimeTillNextStaminaRechargeString()
    {
        UpdateStaminaRecharge();
        TimeSpan left = m_lastRechargeTime + RechargePeriod - TimeManagerTD.Singleton.GetCurrDateTime();
        return MyFunctions.TimeSpan2StrMinutesNoSuffixes(left > TimeSpan.Zero ? left : TimeSpan.Zero);
    }

    private TimeSpan RechargePeriod
    {
        get { return TimeSpan.FromSeconds(GameConfigManager.Singleton.ConfigData.staminaRechargeSeconds); }
    }

    /// <summary>
    /// Adds the charges whole periods have brought since the last one, up to the maximum; the
    /// time of the unfinished period is kept. Only the server's time counts.
    /// </summary>
    private void UpdateStaminaRecharge()
    {
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
            return;

        DateTime now = TimeManagerTD.Singleton.GetCurrDateTime();
        int maxCharges = GameConfigManager.Singleton.ConfigData.numStaminaCharges;
        if (m_numStaminaCharges >= maxCharges || m_lastRechargeTime == c_notSavedDate)
        {
            m_lastRechargeTime = now;
            return;
        }

        long periods = (now - m_lastRechargeTime).Ticks / RechargePeriod.Ticks;
        if (periods <= 0)
            return;

        m_numStaminaCharges = (int)Math.Min(maxCharges, m_numStaminaCharges + periods);
        m_lastRechargeTime += new TimeSpan(RechargePeriod.Ticks * periods);
        SaveStamina();
    }

    private void SaveStamina()
    {
        GameSaveManager.Singleton.SetInt(c_staminaChargesKey, m_numStaminaCharges);
        PeriodicFeatureTimerCharges.SaveDateTimeNoResave(c_staminaTimeKey, m_lastRechargeTime);
        GameSaveManager.Singleton.Resave();
    }

    #endregion
}
