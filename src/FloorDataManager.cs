/*
 * Loads every FloorData asset at startup into an array indexed by floor type, loads the two tower
 * data assets, and answers lookups from them. The first access to Singleton instantiates the
 * manager prefab, and its Awake fills the tables. The floor getters map FloorTypes.None, and a
 * type with no loaded asset, to an empty result: null, false, -1 or ResourcesTypes.None.
 */
using UnityEngine;

public class FloorDataManager : MonoBehaviour {
    private static FloorDataManager                 m_singleton                     = null;

    private TowerData                               m_residentialTowerData;
    private TowerData                               m_commercialTowerData;
    /// <summary>
    /// Holds 17 slots, one for each floor type value from 0 to 16; a slot stays null when no asset
    /// of that type was loaded.
    /// </summary>
    private FloorData[]                             m_floorData;

    public static FloorDataManager Singleton {
        get {
            if (m_singleton == null) {
                GameObject inst = (GameObject)Instantiate(Resources.Load("FloorDataManager"));
                m_singleton     = inst.GetComponent<FloorDataManager>();
            }

            return m_singleton;
        }
    }

    private void Awake() {
        // Loads every asset in the folder; the cast below throws InvalidCastException for any
        // asset that is not a FloorData.
        Object[] prefabs            = Resources.LoadAll("FloorData/");
        m_floorData                 = new FloorData[17];

        for (int i = 0; i < prefabs.Length; ++i) {
            FloorData currFloorData = (FloorData)prefabs[i];

            // Types outside 0..16, negative ones included, are skipped without a message.
            if ((int)currFloorData.m_floorType >= 0 && (int)currFloorData.m_floorType < 17) {
                // A duplicate type is only logged, and the asset loaded later replaces the earlier
                // one.
                if (m_floorData[(int)currFloorData.m_floorType] != null) {
                    Debug.Log("ERROR: Multiple floors of the same type");
                }

                m_floorData[(int)currFloorData.m_floorType]  = currFloorData;
            }
        }

        m_residentialTowerData = Resources.Load<TowerData>("TowerData/ResidentialTowerData");
        m_commercialTowerData = Resources.Load<TowerData>("TowerData/CommercialTowerData");
    }

    public TowerData GetTowerData(TowerManager.BuildingType tpe) {
        // Every type other than Residential gets the commercial data.
        return (tpe == TowerManager.BuildingType.Residential) ? m_residentialTowerData : m_commercialTowerData;
    }

    /// <summary>
    /// The getters index the array directly, so any value outside 0..16 throws; FloorTypes.None
    /// gives null, false or -1.
    /// </summary>
    public string GetFloorShopPrefabString(FloorTypes floorType) {
        if (floorType == FloorTypes.None)
            return null;

        int floorID         = (int)floorType;

        if (m_floorData[floorID] != null) {
            return m_floorData[floorID].m_stringToShopIcon;
        }

        return null;
    }

    public string GetFloorPrefabString(FloorTypes floorType) {
        if (floorType == FloorTypes.None)
            return null;

        int floorID         = (int)floorType;

        if (m_floorData[floorID] != null) {
            return m_floorData[floorID].m_stringToFloorPrefab;
        }

        return null;
    }

    /// <summary>
    /// This overload reads the prefab string of one level and returns null when the level is
    /// outside the leveled array or the type has no leveled data.
    /// </summary>
    public string GetFloorPrefabString(FloorTypes floorType, int floorLvl) {
        if (floorType == FloorTypes.None)
            return null;

        int floorID = (int)floorType;

        if (m_floorData[floorID] != null && m_floorData[floorID].m_floorLeveledData != null) {
            if (floorLvl >= 0 && floorLvl < m_floorData[floorID].m_floorLeveledData.Length) {
                return m_floorData[floorID].m_floorLeveledData[floorLvl].m_stringToFloorPrefab;
            }
        }

        return null;
    }

    public FloorData GetFloorData(FloorTypes floorType) {
        if (floorType == FloorTypes.None)
            return null;

        int floorID             = (int)floorType;

        if (m_floorData[floorID] != null) {
            return m_floorData[floorID];
        }

        return null;
    }

    public bool IsFloorBuildableInBuilding(FloorTypes floorType, TowerManager.BuildingType buildingType) {
        if (floorType == FloorTypes.None)
            return false;

        int floorID = (int)floorType;

        if (m_floorData[floorID] == null) {
            return false;
        }

        // True only when the asset's building type equals the one given.
        return m_floorData[floorID].m_buildingTpe == buildingType;
    }

    public int GetFloorUpgradeCost(FloorTypes floorType, int floorLVL) {
        if (floorType == FloorTypes.None) {
            return -1;
        }

        int floorID = (int)floorType;

        // A -1 result means no cost is available, as for a type without leveled data.
        if (m_floorData[floorID] != null && m_floorData[floorID].m_floorLeveledData != null && floorLVL >= 0 && floorLVL < m_floorData[floorID].m_floorLeveledData.Length) {
            return m_floorData[floorID].m_floorLeveledData[floorLVL].m_upgradeCost;
        }

        return -1;
    }

    public ResourceManager.ResourcesTypes GetFloorUpgradeCostType(FloorTypes floorType) {
        if (floorType == FloorTypes.None) {
            return ResourceManager.ResourcesTypes.None;
        }

        int floorID = (int)floorType;

        if (m_floorData[floorID] != null) {
            return m_floorData[floorID].m_upgradeCostResourceType;
        }

        return ResourceManager.ResourcesTypes.None;
    }

    public int GetFloorMaxUpgradeLevel(FloorTypes floorType) {
        if (floorType == FloorTypes.None) {
            return -1;
        }

        int floorID = (int)floorType;

        if (m_floorData[floorID] != null && m_floorData[floorID].m_floorLeveledData != null) {
            // Gives the highest valid index: with 4 leveled entries the maximum level is 3, the
            // top of the range that GetFloorUpgradeCost accepts.
            return m_floorData[floorID].m_floorLeveledData.Length - 1;
        }

        return -1;
    }
}
