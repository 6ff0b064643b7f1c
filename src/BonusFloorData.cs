/*
 * A floor asset whose per-level entries each add an integer m_bonus, kept in a serialized array
 * that the overridden getter returns, plus a storage-type field.
 */
using UnityEngine;

public class BonusFloorData : FloorData {

    [System.Serializable]
    public class FloorBonusLeveledData : FloorLeveledData {
        public int m_bonus;
    }

    public ResourceManager.StorageTypes m_bonusResourceType;
    [SerializeField]
    protected FloorBonusLeveledData[] m_floorLeveledDataTab;

    public override FloorLeveledData[] m_floorLeveledData {
        get {
            if (m_floorLeveledDataTab != null) {
                return m_floorLeveledDataTab;
            }
            return null;
        }
    }

}
