/*
 * Turns the XP resource into a player level and tracks what reaching each level unlocks.
 * Thresholds and unlock lists come from the LevelThreshold asset. Awake replays the unlocks up to
 * the saved level, and OnRescouceUpdate adds those of each newly reached level, then passes the
 * new total to listeners. All level maths derives from the cumulative sum in XPNeededForLevel. The
 * object persists across scenes.
 */
using System.Collections.Generic;
using UnityEngine;

public class XPLevelManager : MonoBehaviour, ResourceManager.ResourceManagerListener {

    public interface XPChangeListener {
        void OnXPChanged(int currentXP);
    }

    public int DiamondsPerLevel => m_diamondsPerLevel;
    private int m_diamondsPerLevel;


    private List<XPChangeListener> m_XPChangeListeners = new List<XPChangeListener>(3);
    /// <summary>
    /// Unlock lists keep one entry per unlock, so a type unlocked on two levels appears twice; the
    /// Check methods count these entries.
    /// </summary>
    private List<RabbitTypes> m_unlockedRabbits = new List<RabbitTypes>();
    /// <summary>
    /// Entry i holds the threshold and the unlocks for reaching level i + 1.
    /// </summary>
    private LevelThresholdData.LevelUnlockData[] m_levelUnlockData;

    private List<FloorTypes> m_unlockedFloors = new List<FloorTypes>();
    private int m_unlockedResidentialFloors;
    private List<ResourceManager.ResourcesTypes> m_unlockedResources = new List<ResourceManager.ResourcesTypes>();

    #region singleton
    private static XPLevelManager m_singleton = null;

    // singleton getter
    public static XPLevelManager Singleton {
        get {
            // On first access, creates the manager from the XPLevelManager prefab in Resources.
            if (m_singleton == null) {
                GameObject go = (GameObject)Instantiate(Resources.Load("XPLevelManager"));
                m_singleton = go.GetComponent<XPLevelManager>();
            }
            return m_singleton;
        }
    }
    #endregion

    private void Awake() {
        DontDestroyOnLoad(gameObject);

        m_levelUnlockData = Resources.Load<LevelThresholdData>("LevelThresholdData/LevelThreshold").levelThresholdData;
        m_diamondsPerLevel = Resources.Load<LevelThresholdData>("LevelThresholdData/LevelThreshold").diamondsPerLevel;

        ResourceManager.Singleton.AddListener(this);

        // Rebuilds the unlocks for levels 1 up to the current level, stopping at the last entry;
        // levels past the data add nothing.
        int currentLevel = GetLevelForXP(GetXP());
        for (int i = 0; i < m_levelUnlockData.Length && i < currentLevel; i++) {
            for (int j = 0; j < m_levelUnlockData[i].rabbitsUnlocked.Length; j++) {
                m_unlockedRabbits.Add(m_levelUnlockData[i].rabbitsUnlocked[j]);
            }
            for(int j = 0; j < m_levelUnlockData[i].floorsUnlocked.Length; j++) {
                m_unlockedFloors.Add(m_levelUnlockData[i].floorsUnlocked[j]);
            }
            for (int j = 0; j < m_levelUnlockData[i].resourcesUnlocked.Length; j++) {
                m_unlockedResources.Add(m_levelUnlockData[i].resourcesUnlocked[j]);
            }
            m_unlockedResidentialFloors += m_levelUnlockData[i].residentialFloorsNumberUnlocked;
        }
    }
    
    
    public List<ResourceManager.ResourcesTypes> GetAvailableResources() {
        return m_unlockedResources;
    }
    

    public void AddToXPChangeListenersList(XPChangeListener listener) {
        m_XPChangeListeners.Add(listener);
    }

    public void RemoveListnerFromXPChangeListenersList(XPChangeListener listener) {
        m_XPChangeListeners.Remove(listener);
    }

    /// <summary>
    /// Returns the cumulative XP needed to reach a level. With thresholds 100, 200, 300, level 2
    /// needs 300. Past the data, each step costs the last threshold times (i + 1), so level 5 needs
    /// 600 + 1200 + 1500 = 3300. Level 0 needs 0.
    /// </summary>
    private int XPNeededForLevel(int level) {
        int ret = 0;
        for (int i = 0; i < level; i++) {
            if (i < m_levelUnlockData.Length) {
                ret += m_levelUnlockData[i].levelThreshold;
            }
            else {
                ret += m_levelUnlockData[m_levelUnlockData.Length - 1].levelThreshold * (i + 1);
            }
        }
        return ret;
    }

    public void OnRescouceUpdate(ResourceManager.ResourcesTypes tpe, int change) {
        if (tpe != ResourceManager.ResourcesTypes.XP)
            return;

        // The previous total is the current amount minus change, so the resource amount must
        // already include the change when this runs.
        int oldXP = GetXP() - change;
        int newXP = GetXP();
        // Levels are 1-based and level lvl reads entry lvl - 1; levels past the data unlock
        // nothing.
        if (GetLevelForXP(oldXP) < GetLevelForXP(newXP)) {
            PlayerAnalyticsManager.Singleton.OnPlayerLvlUp(GetLevelForXP(newXP));

            //player has gained at least level, unlocking things from every level gained, in order
            for (int lvl = GetLevelForXP(oldXP) + 1; lvl <= GetLevelForXP(newXP) && lvl <= m_levelUnlockData.Length; lvl++) {
                for (int i = 0; i < m_levelUnlockData[lvl - 1].rabbitsUnlocked.Length; i++) {
                    m_unlockedRabbits.Add(m_levelUnlockData[lvl - 1].rabbitsUnlocked[i]);
                }
                for (int i = 0; i < m_levelUnlockData[lvl - 1].floorsUnlocked.Length; i++) {
                    m_unlockedFloors.Add(m_levelUnlockData[lvl - 1].floorsUnlocked[i]);
                }
                for (int i = 0; i < m_levelUnlockData[lvl - 1].resourcesUnlocked.Length; i++) {
                    m_unlockedResources.Add(m_levelUnlockData[lvl - 1].resourcesUnlocked[i]);
                }
                m_unlockedResidentialFloors += m_levelUnlockData[lvl - 1].residentialFloorsNumberUnlocked;
            }
        }

        // Listeners are told on every XP update, whether or not the level changed.
        foreach (XPChangeListener listener in m_XPChangeListeners) {
            listener.OnXPChanged(newXP);
        }
    }

    public int GetCurrentLevel() {
        return GetLevelForXP(GetXP());
    }

    /// <summary>
    /// Counts the levels whose cumulative requirement is met. With thresholds 100, 200, 300, XP 350
    /// meets 100 and 300 but not 600, giving level 2. XP 0 to 99 gives level 0.
    /// </summary>
    public int GetLevelForXP(int XP) {
        int ret = 0;
        while (XP >= XPNeededForLevel(ret + 1)) {
            ret++;
        }
        return ret;
    }

    /// <summary>
    /// Returns the XP earned inside the given level. For example, XP 350 at level 2 with thresholds
    /// 100, 200, 300 gives 50.
    /// </summary>
    public int XPAboveLevel(int XP, int level) {
        return XP - XPNeededForLevel(level);
    }

    /// <summary>
    /// Returns the size of the step from level to level + 1; with the same thresholds, level 2
    /// gives 600 - 300 = 300.
    /// </summary>
    public int XPNeededForNextLevel(int level) {
        return XPNeededForLevel(level + 1) - XPNeededForLevel(level);
    }

    public int GetXP() {
        return ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.XP);
    }

    /// <summary>
    /// Returns how many times the type appears among the unlocks so far, or 0 if it never does.
    /// </summary>
    public int CheckIfRabbitIsUnlocked(RabbitTypes tpe) {
        int ret = 0;
        foreach (RabbitTypes rabbit in m_unlockedRabbits) {
            if (rabbit == tpe) {
                ret++;
            }
        }
        return ret;
    }

    public int CheckIfFloorIsUnlocked(FloorTypes tpe)
    {
        int ret = 0;
        foreach (FloorTypes floor in m_unlockedFloors)
        {
            if (floor == tpe)
            {
                ret++;
            }
        }
        return ret;
    }

    public bool CheckIfResourceIsUnlocked(ResourceManager.ResourcesTypes tpe)
    {
        if (m_unlockedResources.Contains(tpe)) {
            return true;
        }
        return false;
    }

    public int HowManyResidentialFloorsAreUnlocked() {
        return m_unlockedResidentialFloors;
    }

    /// <summary>
    /// level is 1-based; levels beyond the data return an empty array.
    /// </summary>
    public RabbitTypes[] RabbitsUnlockedOnLevel(int level) {
        if (level - 1 < m_levelUnlockData.Length) {
            return m_levelUnlockData[level - 1].rabbitsUnlocked;
        }
        return new RabbitTypes[0];
    }

    public FloorTypes[] FloorsUnlockedOnLevel(int level) {
        if (level - 1 < m_levelUnlockData.Length) {
            return m_levelUnlockData[level - 1].floorsUnlocked;
        }
        return new FloorTypes[0];
    }

    public ResourceManager.ResourcesTypes[] ResourcesUnlockedOnLevel(int level)
    {
        if (level - 1 < m_levelUnlockData.Length)
        {
            return m_levelUnlockData[level - 1].resourcesUnlocked;
        }
        return new ResourceManager.ResourcesTypes[0];
    }

    public int ResidentialFloorsUnlockedOnLevel(int level) {
        if (level - 1 < m_levelUnlockData.Length) {
            return m_levelUnlockData[level - 1].residentialFloorsNumberUnlocked;
        }
        return 0;
    }

    /// <summary>
    /// floorNr indexes floors in the order they were unlocked; an out-of-range value gives
    /// FloorTypes.None.
    /// </summary>
    public FloorTypes GetFloor(int floorNr) {
        if (floorNr < m_unlockedFloors.Count && floorNr >= 0) {
            return m_unlockedFloors[floorNr];
        }
        return FloorTypes.None;
    }

    private void OnDestroy() {
        ResourceManager.Singleton.DestroyListener(this);
    }
}
