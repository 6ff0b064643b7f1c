/*
 * Floor data for floors that produce a resource; it adds a cooldown and an output to each level
 * and exposes its own serialized level array through the base class's leveled-data property.
 */
using UnityEngine;

public class ProductionFloorData : FloorData {
    [System.Serializable]
    public class FloorProductionLeveledData : FloorLeveledData {
        public float m_cooldownTime;
        public int m_productionOutput;
    }

    public ResourceManager.ResourcesTypes m_productionOutputType;
    public ProductionInput[] m_productionInput;

    [SerializeField] protected FloorProductionLeveledData[] m_floorLeveledDataTab;

    /// <summary>
    /// Returns the production array as the base type, so the level lookups in FloorDataManager read
    /// these entries; null when none is assigned.
    /// </summary>
    public override FloorLeveledData[] m_floorLeveledData {
        get {
            if (m_floorLeveledDataTab != null) {
                return m_floorLeveledDataTab;
            }

            return null;
        }
    }

    public struct ProductionInput {
        private ResourceManager.ResourcesTypes m_productionInputType;
        private int m_productionInputAmount;
    }
}
