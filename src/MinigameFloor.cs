/*
 * Runs a tower floor where the player starts minigames by spending stored charges, which refill
 * over server-synced time, and then collects a resource reward. Update shows a countdown and calls
 * AddChargesToMinigame once the next-charge time has passed; that method adds every whole recharge
 * interval that has elapsed, caps the total at the stored maximum and saves. OnMinigameStarted
 * saves a spawn flag and clears the shared reward slot before it spends a charge. After the next
 * load, a coroutine reads the reward through the static getter, spawns it as a collectable and
 * hides the play button until OnListnersResourceCollected reports that it was picked up. Charges,
 * the next-charge time and the waiting flag are saved under this floor's save prefix.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;



public class MinigameFloor : TowerFloor, CollectablesManager.CollectedResourceListner
{
    /// <summary>
    /// The x and y values are cast to int and passed to Random.Range, so x is included and y is
    /// excluded from the level IDs picked.
    /// </summary>
    Vector2 m_easyLevelRange;

    Vector2 m_mediumLevelRange;

    Vector2 m_hardLevelRange;

    public Transform m_playButton;

    public Text m_timeToNextChargeText;

    public Text m_nrOfChargesText;

    float m_minigameRechargeTime; // Time to regain a charge.

    /// <summary>
    /// The moment the next charge is due. It only moves forward while the charge count is below the
    /// maximum.
    /// </summary>
    DateTime m_nextMinigameChargeAvabileTime;

    int m_minigameChargesAvabile;

    /// <summary>
    /// Stays -1 until LoadFloorData sets it, so Update's below-maximum checks are false before the
    /// floor data is loaded.
    /// </summary>
    int m_maxStoredMinigameCharges = -1;

    const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.MinigameFloor;

    /// <summary>
    /// The last countdown text Update built, also exposed through MinigameChargeTimer.
    /// </summary>
    string m_minigameChargeTimer;

    ResourceManager.ResourcesTypes m_minigameResourceType;

    bool m_resourceWaitingToCollect = false;// If we don't do this we can spawn more than one rewards at once.

    public Transform m_rewardSpawnPositionMin;

    public Transform m_rewardSpawnPositionMax;

    public const int c_rechargePrice = 10;

    public ResourceManager.ResourcesTypes GetMinigameResource
    {
        get
        {
            return m_minigameResourceType;
        }
    }

    public int MinigameChargesAvabile
    {
        get
        {
            return m_minigameChargesAvabile;
        }
    }

    public string MinigameChargeTimer
    {
        get
        {
            return m_minigameChargeTimer;
        }
    }

    void Update()
    {
        // Nothing is computed until the clock is synced with the server, so charges are never
        // counted against an unsynced time.
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            return;
        }

        if (m_minigameRechargeTime > 0f)
        {
            if (m_minigameChargesAvabile < m_maxStoredMinigameCharges)
            {
                TimeSpan timeToNextCharge = m_nextMinigameChargeAvabileTime - TimeManagerTD.Singleton.GetCurrDateTime();

                // TimeSpan.Hours leaves out whole days. For example, 1 h 5 min 3 s shows as
                // "01:05:03", and 4 min 7 s shows as "04:07".
                if (timeToNextCharge.Hours > 0)
                {// If it's hours we want to display it hh:mm:ss
                    m_minigameChargeTimer = timeToNextCharge.Hours.ToString().PadLeft(2, '0') + ":" + timeToNextCharge.Minutes.ToString().PadLeft(2, '0') + ":" + timeToNextCharge.Seconds.ToString().PadLeft(2, '0');
                }
                else
                {// If it's just minutes and seconds we want to display it like: mm:ss
                    m_minigameChargeTimer = timeToNextCharge.Minutes.ToString().PadLeft(2, '0') + ":" + timeToNextCharge.Seconds.ToString().PadLeft(2, '0');
                }
            }
            else
            {
                // When the charges are full no countdown runs, so the localized "MAX" text is
                // shown instead.
                m_minigameChargeTimer = LocalizationSystem.m_Singleton.GetLocalizedString("MAX");
            }
            // Display the calculated time at the next recharge to the player.
            m_timeToNextChargeText.text = m_minigameChargeTimer;

            if (m_minigameChargesAvabile < m_maxStoredMinigameCharges)
            {
                if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
                {
                    return;
                }

                // Check if it's time for the next recharge.
                if (TimeManagerTD.Singleton.GetCurrDateTime() > m_nextMinigameChargeAvabileTime)
                {
                    // Runs at most once per frame, but AddChargesToMinigame can add several
                    // charges at once after a long absence.
                    AddChargesToMinigame();
                }
            }
        }

    }

    void AddChargesToMinigame()
    {

        // Adding one interval counts the charge that was due at the stored time. Example: interval
        // 600 s, due 10:00, now 10:25 gives 1500 + 600 = 2100 s.
        TimeSpan timeDiff = TimeManagerTD.Singleton.GetCurrDateTime() - m_nextMinigameChargeAvabileTime + new TimeSpan(0, 0, (int)m_minigameRechargeTime);

        // Continuing the example, floor(2100 / 600) = 3 charges, for the ones due at 10:00, 10:10
        // and 10:20.
        int nrOfChargesToRecharge = Mathf.FloorToInt((float)timeDiff.TotalSeconds / m_minigameRechargeTime);

        if (nrOfChargesToRecharge <= 0)
        {
            return;
        }
        m_minigameChargesAvabile += nrOfChargesToRecharge;

        // Elapsed intervals beyond the maximum are dropped.
        if (m_minigameChargesAvabile > m_maxStoredMinigameCharges)
        {
            m_minigameChargesAvabile = m_maxStoredMinigameCharges;
        }

        // The due time is rescheduled only while below the maximum. When capped, it is left as it
        // is, and UseMinigameCharge restarts it when a charge is spent from full.
        if (m_minigameChargesAvabile < m_maxStoredMinigameCharges)
        {
            // The seconds already spent toward the next charge. In the example, 2100 % 600 = 300
            // s.
            TimeSpan timeDiffRest = new TimeSpan(0, 0, (int)(timeDiff.TotalSeconds % m_minigameRechargeTime));

            if (timeDiffRest.TotalSeconds == 0)
            {
                m_nextMinigameChargeAvabileTime = TimeManagerTD.Singleton.GetCurrDateTime() + new TimeSpan(0, 0, (int)m_minigameRechargeTime);
            }
            else
            {
                // Keeps the partial progress: 10:25 - 300 s + 600 s = 10:30, one interval after
                // the last charge at 10:20.
                m_nextMinigameChargeAvabileTime = TimeManagerTD.Singleton.GetCurrDateTime() - timeDiffRest + new TimeSpan(0, 0, (int)m_minigameRechargeTime);
            }
        }
        // Charges and the due time are written, and then a single Resave commits both.
        GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_minigameChargesAvabile", m_minigameChargesAvabile);
        PeriodicFeatureTimerCharges.SaveDateTimeNoResave(m_floorSavePrefix + "_nextRechargeTime", m_nextMinigameChargeAvabileTime);
        GameSaveManager.Singleton.Resave();
        SetChargesVisual();
    }

    public override void SaveFloor()
    {
        base.SaveFloor();

        // The flag is stored as 1 for true and 0 for false. LoadFloor only treats exactly 1 as
        // true.
        int m_resourceWaitingToCollectIntRepresentation = 0;

        if (m_resourceWaitingToCollect)
        {
            m_resourceWaitingToCollectIntRepresentation = 1;
        }
        GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "m_resourceWaitingToCollect", m_resourceWaitingToCollectIntRepresentation);

        GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_minigameChargesAvabile", m_minigameChargesAvabile);

        PeriodicFeatureTimerCharges.SaveDateTimeNoResave(m_floorSavePrefix + "_nextRechargeTime", m_nextMinigameChargeAvabileTime);
        GameSaveManager.Singleton.Resave();
    }

    public override void LoadFloor(int floorID)
    {
        // The saved time replaces the field only when it differs from this fixed date. Otherwise
        // the field keeps its current value.
        if (new DateTime(2012, 12, 24, 4, 46, 32) != PeriodicFeatureTimerCharges.LoadDateTime(m_floorSavePrefix + "_nextRechargeTime"))
        {
            m_nextMinigameChargeAvabileTime = PeriodicFeatureTimerCharges.LoadDateTime(m_floorSavePrefix + "_nextRechargeTime");
        }

        base.LoadFloor(floorID);
        
        // Overwrites the value LoadFloorData set and falls back to 0 when nothing is saved.
        m_minigameChargesAvabile = GameSaveManager.Singleton.GetInt(m_floorSavePrefix + "_minigameChargesAvabile", 0);


        int m_resourceWaitingToCollectIntRepresentation = GameSaveManager.Singleton.GetInt(m_floorSavePrefix + "m_resourceWaitingToCollect", 0);

        if (1 == m_resourceWaitingToCollectIntRepresentation)
        {
            m_resourceWaitingToCollect = true;
        }
        else
        {
            m_resourceWaitingToCollect = false;
        }

        // Keeps the play button hidden while an earlier reward is still uncollected.
        m_playButton.gameObject.SetActive(!m_resourceWaitingToCollect);// This way we block the ability to start a minigame if the player did not collect his reward from the last minigame.

        // The coroutine yields one frame before it spawns anything.
        StartCoroutine(SpawnLastWonResourceIfNeededOnNextFrameAndMoveCameraToThisFloor());

        SetChargesVisual();
    }

    IEnumerator SpawnLastWonResourceIfNeededOnNextFrameAndMoveCameraToThisFloor()
    {
        yield return null;
        // OnMinigameStarted sets this flag, so a reward spawn is only attempted after a minigame
        // has been started.
        bool spawnResourceReward = GameSaveManager.Singleton.GetInt(m_floorSavePrefix + "_spawn_res", 0) > 0;
        if (spawnResourceReward)
        {    
            // The flag is cleared and saved before the spawn, so a later reload does not spawn the
            // same reward again.
            GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_spawn_res", 0);
            GameSaveManager.Singleton.Resave();

            if (!InformationExchanger.Singleton.m_FirstTimeInMainBuildingThisSession)
            {
                TowerSlider.Singleton.ScrollToDestination(transform.position.y, TowerSlider.SliderPlace.Commercial);
            }

            ResourceManager.ResourcesTypes resourceType = ResourceManager.ResourcesTypes.None;
            int resourceAmount = 0;
            GetResourceAchievedOnLastMinigame(out resourceType, out resourceAmount);

            // The finish event is raised even when the stored reward type is None and the method
            // stops right after.
            EventManager.Singleton.OnMinigameFinishedEvent(m_minigameResourceType, resourceAmount);

            if (resourceType == ResourceManager.ResourcesTypes.None)
            {
                yield break;
            }

            if (resourceAmount > 0)
            {
                CollectableResource collectableRes = CollectableResource.CreateNewCollectableResource();


                // Picks a random point on the straight line between the two spawn transforms.
                Vector3 resourceSpawnPosition = Vector3.Lerp(m_rewardSpawnPositionMin.transform.position, m_rewardSpawnPositionMax.transform.position, UnityEngine.Random.Range(0f,1f));

                // The XP is the reward amount times the type's ratio, truncated to int. For
                // example, 25 × 0.5 gives 12.
                int xpEarned = (int)(resourceAmount * ResourceManager.Singleton.ResourceToXPRatio(resourceType));

                collectableRes.Initialize(resourceAmount, resourceType, xpEarned, ResourceManager.AddMode.UpToLimt, resourceSpawnPosition, c_sourceForResourcesAnalytics, "MinigReward", GetListnerId());

                // Blocks a new minigame until the listener callback reports that the reward was
                // collected. The flag is also saved so this holds across a reload.
                m_resourceWaitingToCollect = true;
                m_playButton.gameObject.SetActive(false);

                int m_resourceWaitingToCollectIntRepresentation = 0;

                if (m_resourceWaitingToCollect)
                {
                    m_resourceWaitingToCollectIntRepresentation = 1;
                }
                GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "m_resourceWaitingToCollect", m_resourceWaitingToCollectIntRepresentation);
            }
            // Clears the stored reward so that only one minigame's result can be spawned.
            SaveResourceAchievedOnLastMinigame(ResourceManager.ResourcesTypes.None, 0);
        }
    }

    public override void InitializeFloor(int floorID, FloorTypes floorType, int floorlvl, TowerFloorHolder floorHolder)
    {
        base.InitializeFloor(floorID, floorType, floorlvl, floorHolder);

        // A new floor's first charge is due one recharge interval from now.
        m_nextMinigameChargeAvabileTime = TimeManagerTD.Singleton.GetCurrDateTime() + new TimeSpan(0, 0, (int)m_minigameRechargeTime);

        // Only when the saved time equals the fixed date are this due time and the current charge
        // count written to the save data.
        if (new DateTime(2012, 12, 24, 4, 46, 32) == PeriodicFeatureTimerCharges.LoadDateTime(m_floorSavePrefix + "_nextRechargeTime"))
        {
            PeriodicFeatureTimerCharges.SaveDateTimeNoResave(m_floorSavePrefix + "_nextRechargeTime", m_nextMinigameChargeAvabileTime);
            GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_minigameChargesAvabile", m_minigameChargesAvabile);
        }

        // A new floor starts with no pending reward and the play button shown.
        m_resourceWaitingToCollect = false;
        m_playButton.gameObject.SetActive(true);

        // Registers the floor so that OnListnersResourceCollected is called when its collectables
        // are picked up.
        CollectablesManager.Singleton.AddCollectedResourceListner(this);

        SetChargesVisual();
    }

    protected override void LoadFloorData()
    {
        base.LoadFloorData();

        MinigameFloorData data = FloorDataManager.Singleton.GetFloorData(m_floorType) as MinigameFloorData;

        m_easyLevelRange = data.m_easyLevelRange;

        m_mediumLevelRange = data.m_mediumLevelRange;

        m_hardLevelRange = data.m_hardLevelRange;

        m_maxStoredMinigameCharges = data.m_minigameMaxChargesStored;

        m_minigameRechargeTime = data.m_minigameRechargeOneChargeTime;

        // Charges start full, and LoadFloor may then replace them with the saved count.
        m_minigameChargesAvabile = data.m_minigameMaxChargesStored;

        m_minigameResourceType = data.m_minigameResource;
    }

    public void OnClickPlayMiniGame()
    {
        UIManager.Singleton.OnClickPlayMiniGame(this);
    }

    public int GetRandomEasyLevelID()
    {
        // For example, a range of (1, 5) returns 1, 2, 3 or 4.
        return UnityEngine.Random.Range((int)m_easyLevelRange.x, (int)m_easyLevelRange.y);
    }

    public int GetRandomMediumLevelID()
    {
        return UnityEngine.Random.Range((int)m_mediumLevelRange.x, (int)m_mediumLevelRange.y);
    }

    public int GetRandomHardLevelID()
    {
        return UnityEngine.Random.Range((int)m_hardLevelRange.x, (int)m_hardLevelRange.y);
    }

    public void OnMinigameStarted()
    {
        // With an unsynced clock, the start is ignored: no charge is spent and no spawn flag is
        // set.
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            return;
        }

        // Clears the previous result before the new minigame can write its own.
        SaveResourceAchievedOnLastMinigame(ResourceManager.ResourcesTypes.None, 0);
        GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_spawn_res", 1);
        GameSaveManager.Singleton.Resave();
        UseMinigameCharge();
    }

    public static void SaveResourceAchievedOnLastMinigame(ResourceManager.ResourcesTypes tpe,int amount)
    {
        // These keys have no floor prefix, so all minigame floors share a single reward slot.
        GameSaveManager.Singleton.SetInt("minigame_rew_tpe", (int)tpe);
        GameSaveManager.Singleton.SetInt("minigame_rew_amount", (int)amount);
        GameSaveManager.Singleton.Resave();
    }

    public static void GetResourceAchievedOnLastMinigame(out ResourceManager.ResourcesTypes tpe, out int amount)
    {
        // When nothing has been saved, the type defaults to -2 cast to the enum and the amount
        // defaults to 0.
        tpe = (ResourceManager.ResourcesTypes)GameSaveManager.Singleton.GetInt("minigame_rew_tpe", -2);
        amount = GameSaveManager.Singleton.GetInt("minigame_rew_amount", 0);
    }

    void UseMinigameCharge()
    {
        if (m_minigameChargesAvabile > 0)
        {
            // While full, the countdown is not running, so spending the first charge starts a
            // fresh interval from now.
            if (m_minigameChargesAvabile == m_maxStoredMinigameCharges)
            {
                m_nextMinigameChargeAvabileTime = TimeManagerTD.Singleton.GetCurrDateTime() + new TimeSpan(0, 0, (int)m_minigameRechargeTime);
            }

            m_minigameChargesAvabile--;

            // With the outer check, the count cannot go below 0.
            if (m_minigameChargesAvabile <= 0)
            {
                m_minigameChargesAvabile = 0;
            }
            GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_minigameChargesAvabile", m_minigameChargesAvabile);

            PeriodicFeatureTimerCharges.SaveDateTimeNoResave(m_floorSavePrefix + "_nextRechargeTime", m_nextMinigameChargeAvabileTime);
            GameSaveManager.Singleton.Resave();
            SetChargesVisual();
        }
    }

    void SetChargesVisual()
    {
        m_nrOfChargesText.text = m_minigameChargesAvabile.ToString();
    }

    public void OnRechargeMinigameChargesClicked()
    {
        // Requires at least c_rechargePrice gems. Otherwise a popup with only an OK button is
        // shown and nothing changes.
        if (ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Gems) >= c_rechargePrice)
        {
            RechargeMinigame();
        }
        else
        {
            ConfirmationPopup.Singleton.Show("not_enough_gems", null, ConfirmationPopup.Mode.OK_Only);
        }
    }

    void RechargeMinigame()
    {
        // Passing a negative amount deducts the 10 gems.
        ResourceManager.Singleton.AddResource(-(int)c_rechargePrice, ResourceManager.ResourcesTypes.Gems, ResourceSourceCategory.MinigameFloor, "RechMinigame", ResourceManager.AddMode.UpToLimt, true);
        // Fills the charges to the maximum and leaves the next-charge time unchanged.
        m_minigameChargesAvabile = m_maxStoredMinigameCharges;
        GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_minigameChargesAvabile", m_minigameChargesAvabile);
        GameSaveManager.Singleton.Resave();

        SetChargesVisual();
    }

    #region CollectedResourceListner
    public void OnListnersResourceCollected()
    {
        // Reverses the block set when the reward spawned, both in memory and in the save data.
        m_playButton.gameObject.SetActive(true);
        m_resourceWaitingToCollect = false;
        GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "m_resourceWaitingToCollect", 0);
    }
    #endregion
}
