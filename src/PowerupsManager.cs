/*
 * Tracks how many of each powerup the player owns, the contest participation rewards not yet
 * claimed, and the daily powerup subscriptions. All of it is stored through GameSaveManager under
 * keys built from an index. A singleton created on first access loads this state from save once.
 * Each public method that changes state updates the in-memory arrays or lists and then calls
 * Resave, which rewrites every key and flushes. Participation rewards are given at most once per
 * calendar day of the server-synced clock. Subscriptions are paid out by a caller that fetches one
 * with GetOneSubscriptionToGrantToday and then reports it through OnSubscriptionGranted.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PowerupsManager : MonoBehaviour {
    /// <summary>
    /// One pending reward; PowerupId is an index into both m_powerupPrefabs and m_powerupAmounts.
    /// </summary>
    public class ParticipationReward {
        public int PowerupId { get; set; }
    }

    /// <summary>
    /// lastGrantDayOfYear is compared only with the current DayOfYear; -1 never matches a real day,
    /// so a new subscription can be granted on its first day.
    /// </summary>
    public class PowerupSubscription {
        public int numPowerupsPerDay = 1;
        public int numDaysLeft = 1;
        public int lastGrantDayOfYear = 1;
    }


    /// <summary>
    /// The length of this array sets how many powerup ids exist and the size of m_powerupAmounts.
    /// </summary>
    public PowerupBase[] m_powerupPrefabs;

    /// <summary>
    /// Stays null until LoadFromSave runs from Initialize, so counts can only be read through the
    /// Singleton accessor.
    /// </summary>
    private int[] m_powerupAmounts;
    private List<ParticipationReward> m_unclaimedRewards = new List<ParticipationReward>(10);

    /// <summary>
    /// Ids in [0, m_premiumPowerupsNumber) are premium and ids from there up to the prefab count
    /// are lesser; the lesser helpers assume the prefab count is larger than this number.
    /// </summary>
    public int m_premiumPowerupsNumber = 5;

    List<PowerupSubscription> m_activeSubscriptions = new List<PowerupSubscription>(1);

    private static PowerupsManager m_Singleton = null;
    /// <summary>
    /// Set only while Singleton instantiates the prefab, so Awake can tell that instance apart from
    /// copies placed in scenes.
    /// </summary>
    private static bool s_CreatingInstance = false;

    public const int c_movesPowerupId = 2;


    public  List<ParticipationReward> UnclaimedRewards { get { return m_unclaimedRewards; } }

    public int PremiumRewardNumPowerups { get { return m_premiumPowerupsNumber; } }
    public int NumPowerups { get { return m_powerupPrefabs.Length; } }

    /// <summary>
    /// Awake runs inside Instantiate before m_Singleton is assigned, which is why the flag is
    /// raised around the call; Initialize runs only after the component is stored.
    /// </summary>
    public static PowerupsManager Singleton {
        get {
            if(m_Singleton == null) {
                s_CreatingInstance = true;
                GameObject go = (GameObject) Instantiate(Resources.Load("PowerupsManager"));
                m_Singleton = (PowerupsManager) go.GetComponent(typeof(PowerupsManager));
                s_CreatingInstance = false;

                m_Singleton.Initialize();
            }

            return m_Singleton;
        }
    }

    void Awake() {
        // Any instance not created by the Singleton accessor destroys itself, leaving a single
        // manager.
        if (!s_CreatingInstance && m_Singleton != this) {
            Destroy(gameObject);
            return;
        }
    }

    void Initialize() {
        DontDestroyOnLoad(gameObject);
        LoadFromSave();          
    }

    /// <summary>
    /// In edit mode the object is destroyed, so a copy dropped into a scene is not kept there.
    /// </summary>
    void OnDrawGizmos() {
        if(!Application.isPlaying) {
            DestroyImmediate(gameObject);
        }
    }

    void LoadFromSave() {
        m_powerupAmounts = new int[m_powerupPrefabs.Length];
        for(int i = 0; i < m_powerupAmounts.Length; ++i) {
            // Missing keys default to the configured starting count; the debug option then
            // overrides every count to 10.
            m_powerupAmounts[i] = GameSaveManager.Singleton.GetInt("_pow_amount_" + i, GameConfigManager.Singleton.ConfigData.startPowerupsNumber);
            if(GameVersionManager.Singleton.IsDebugOptionEnabled(GameVersionManager.EDebugOptions.UNLIMITED_POWERUPS)) {
                m_powerupAmounts[i] = 10;
            }
        }

        // Rewards are stored as a count plus one id key per index, matching the layout Resave
        // writes.
        int numUnclaimed = GameSaveManager.Singleton.GetInt("_pow_unc_amount", 0);
        m_unclaimedRewards.Clear();
        for(int i = 0; i < numUnclaimed; ++i) {
            ParticipationReward reward = new ParticipationReward();
            reward.PowerupId = GameSaveManager.Singleton.GetInt("_rew_pow_id_" + i, 0);

            m_unclaimedRewards.Add(reward);
        }

        m_activeSubscriptions.Clear();
        int numSubscriptions = GameSaveManager.Singleton.GetInt("_num_subscriptions", 0);
        for(int i = 0; i < numSubscriptions; ++i) {
            string keyPref  = "_subs_" + i + "_";
            PowerupSubscription ps = new PowerupSubscription();
            ps.numDaysLeft = GameSaveManager.Singleton.GetInt(keyPref + "_days_left", 0);
            ps.numPowerupsPerDay = GameSaveManager.Singleton.GetInt(keyPref + "_per_day", 1);
            // Defaults to -1, so a subscription whose day key is missing is treated as not yet
            // granted today.
            ps.lastGrantDayOfYear = GameSaveManager.Singleton.GetInt(keyPref + "_last_day", -1);

            m_activeSubscriptions.Add(ps);
        }
    }

    /// <summary>
    /// Rewrites the full state every time rather than only the changed entry, then flushes
    /// GameSaveManager once at the end.
    /// </summary>
    void Resave() {
        for(int i = 0; i < m_powerupAmounts.Length; ++i) {
            GameSaveManager.Singleton.SetInt("_pow_amount_" + i, m_powerupAmounts[i]);
        }

        // Must run before the new count is written, because it reads the old count to know how
        // many indexed keys to delete. Example: saved count 3, list now 1, so keys 0–2 are deleted
        // and only key 0 is written back.
        DeleteUnclaimedRewardsFromSave();

        GameSaveManager.Singleton.SetInt("_pow_unc_amount", m_unclaimedRewards.Count);
        for(int i = 0; i < m_unclaimedRewards.Count; ++i) {
            GameSaveManager.Singleton.SetInt("_rew_pow_id_" + i, m_unclaimedRewards[i].PowerupId);
        }


        GameSaveManager.Singleton.SetInt("_num_subscriptions", m_activeSubscriptions.Count);
        for(int i = 0; i < m_activeSubscriptions.Count; ++i) {
            string keyPref  = "_subs_" + i + "_";
            GameSaveManager.Singleton.SetInt(keyPref + "_days_left", m_activeSubscriptions[i].numDaysLeft);
            GameSaveManager.Singleton.SetInt(keyPref + "_per_day", m_activeSubscriptions[i].numPowerupsPerDay);
            GameSaveManager.Singleton.SetInt(keyPref + "_last_day", m_activeSubscriptions[i].lastGrantDayOfYear);
        }

        GameSaveManager.Singleton.Resave();
    }

    void DeleteUnclaimedRewardsFromSave() {
        int numUnclaimed = GameSaveManager.Singleton.GetInt("_pow_unc_amount", 0);
        for(int i = 0; i < numUnclaimed; ++i) {
            GameSaveManager.Singleton.DeleteKey("_rew_pow_id_" + i);
            // Also removes per-index contest-name and day keys, which this class never writes.
            GameSaveManager.Singleton.DeleteKey("_rew_contest_name_" + i);
            GameSaveManager.Singleton.DeleteKey("_rew_day_" + i);
        }
    }

    /// <summary>
    /// Gives no reward when the contest is not in the active cache or a reward was already given
    /// today; contestId is used only for that lookup.
    /// </summary>
    public void OnContestEntered(int contestId) {
        CachedContestBasicData ccbd = ServerDataCacher.Singleton.BasicContestDataHandler.GetContestWithId(contestId);
        if(ccbd == null) {
            return;
        }

        if(!ShouldGiveParticipationRewardNow()) {
            return;
        }

        ParticipationReward reward = new ParticipationReward ();
        // The integer Random.Range excludes its upper bound, so any id from 0 to the prefab count
        // minus one can be picked, premium or lesser.
        reward.PowerupId = UnityEngine.Random.Range(0, m_powerupPrefabs.Length);
        m_unclaimedRewards.Add(reward);

        // The timestamp is stored before Resave, so a second contest entered on the same day finds
        // today's date and gets nothing.
        SetCurrTimeAsLastParticipationRewardTime();

        Resave();
    }

    void SetCurrTimeAsLastParticipationRewardTime() {
        DateTime dt = TimeManagerTD.Singleton.GetCurrDateTime();
        // Date and time are packed into separate ints and written to separate keys;
        // ShouldGiveParticipationRewardNow reassembles them.
        int dtInt = PeriodicFeatureTimerCharges.DateToInt(dt.Day, dt.Month, dt.Year);
        int tmInt = PeriodicFeatureTimerCharges.TimeToInt(dt.Hour, dt.Minute, dt.Second);
        GameSaveManager.Singleton.SetIntNoProfToSaveNoResave(GameSaveManager.ESavedIntsTypesNoProf.LastParticipationRewardDate, dtInt); 
        GameSaveManager.Singleton.SetIntNoProfToSave(GameSaveManager.ESavedIntsTypesNoProf.LastParticipationRewardTime, tmInt); 
    }

    /// <summary>
    /// Returns false until the clock is synced with the server, and true when no date has been
    /// stored (stored value 0).
    /// </summary>
    bool ShouldGiveParticipationRewardNow() {
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer) {
            return false;
        } 

        DateTime dt = TimeManagerTD.Singleton.GetCurrDateTime();
        int dtInt = GameSaveManager.Singleton.GetIntNoProfToSave(
            GameSaveManager.ESavedIntsTypesNoProf.LastParticipationRewardDate);
        int tmInt = GameSaveManager.Singleton.GetIntNoProfToSave(
            GameSaveManager.ESavedIntsTypesNoProf.LastParticipationRewardTime);
        
        if(dtInt != 0) {
            DateTime storedDT = new DateTime(PeriodicFeatureTimerCharges.GetYear(dtInt), 
                PeriodicFeatureTimerCharges.GetMonth(dtInt), PeriodicFeatureTimerCharges.GetDay(dtInt),
                PeriodicFeatureTimerCharges.GetHour(tmInt), PeriodicFeatureTimerCharges.GetMinutes(tmInt), 
                PeriodicFeatureTimerCharges.GetSeconds(tmInt));

            // Compares calendar days, not elapsed hours. A reward at 23:59 allows another at
            // 00:01. The year check covers the same DayOfYear in a later year.
            if (TimeManagerTD.Singleton.GetCurrDateTime().DayOfYear != storedDT.DayOfYear || 
                TimeManagerTD.Singleton.GetCurrDateTime().Year != storedDT.Year) {
                return true;
            } else {
                return false;
            }
        } else {
            return true;
        }
    }

    public void CollectReward(ParticipationReward reward) {
        // Adds exactly one unit. Remove matches by reference, so the caller must pass an object
        // taken from UnclaimedRewards.
        m_powerupAmounts[reward.PowerupId]++;
        m_unclaimedRewards.Remove(reward);
        Resave();
    }

    public void AddPowerup(int powerupId, int amount) {
        m_powerupAmounts[powerupId] += amount;
        Resave();
    }

    public PowerupBase GetPowerup(int powerupId) {
        return m_powerupPrefabs[powerupId];
    }

    public int GetPowerupAmount(int powerupId) {
        return m_powerupAmounts[powerupId];
    }


    public int GetRandomPremiumPowerupId() {
        // Picks a premium id in [0, premium count).
        return UnityEngine.Random.Range(0, PremiumRewardNumPowerups);
    }

    public bool IsLesserPowerup(int powerupId) {
        return powerupId >= PremiumRewardNumPowerups;
    }

    public int GetRandomLesserPowerupId() {
        // Picks a lesser id from the premium count up to the prefab count minus one.
        return UnityEngine.Random.Range(PremiumRewardNumPowerups, m_powerupPrefabs.Length);
    }

    public int GetTotalPowerupsNum() {
        int result = 0;
        for(int i = 0; i < m_powerupAmounts.Length; ++i) {
            result += m_powerupAmounts[i];
        }
        return result;
    }

    public int GetPowerupIdxForContesName(int rewardIdx, int contestId) {
        // Deterministic id for a given reward slot and contest. Example: rewardIdx 0, contestId 2
        // gives 17 + 26 = 43, and 43 % 5 = 3.
        int prednum = (rewardIdx + 1) * 17 + (contestId) * 13;
        return (prednum) % PremiumRewardNumPowerups;
    }

    public int GetLesserPowerupIdxForContesName(int rewardIdx, int contestId) {
        int prednum = (rewardIdx + 1) * 17 + (contestId) * 13;
        // Same seed, mapped into the lesser range. Example: 5 premium of 8 prefabs with seed 43
        // gives 5 + 43 % 3 = 6.
        return (m_premiumPowerupsNumber) + prednum % (m_powerupPrefabs.Length - m_premiumPowerupsNumber);
    }

    public void OnPowerupUsed(int powerupId) {
        m_powerupAmounts[powerupId]--;
        // Clamps at zero, so using a powerup at count 0 leaves it at 0.
        if(m_powerupAmounts[powerupId] < 0) {
            m_powerupAmounts[powerupId] = 0;
        }
        Resave();
    }

    public void AddPowerupSubscription(int numPowerupsPerDay, int numDays) {
        PowerupSubscription ps = new PowerupSubscription();
        ps.numPowerupsPerDay = numPowerupsPerDay;
        ps.numDaysLeft = numDays;
        // -1 makes the new subscription eligible to be granted today.
        ps.lastGrantDayOfYear = -1;

        m_activeSubscriptions.Add(ps);
        Resave();
    }

    /// <summary>
    /// Returns the first subscription not yet granted on today's DayOfYear, or null when all have
    /// been granted today.
    /// </summary>
    public PowerupSubscription GetOneSubscriptionToGrantToday() {
        for(int i = 0; i < m_activeSubscriptions.Count; ++i) {
            if(m_activeSubscriptions[i].lastGrantDayOfYear != TimeManagerTD.Singleton.GetCurrDateTime().DayOfYear) {
                return m_activeSubscriptions[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Does not add powerups itself. The caller grants them and must then call this, otherwise the
    /// same subscription keeps being returned today. It is removed once its days reach zero.
    /// </summary>
    public void OnSubscriptionGranted(PowerupSubscription subscription) {
        subscription.lastGrantDayOfYear = TimeManagerTD.Singleton.GetCurrDateTime().DayOfYear;
        subscription.numDaysLeft--;
        if(subscription.numDaysLeft <= 0) {
            m_activeSubscriptions.Remove(subscription);
        }

        Resave();
    }
}
