/*
 * A ScriptableObject describing one kind of floor: name ID, type, building, upgrade-cost resource
 * and path strings; subclasses override m_floorLeveledData to supply per-level entries.
 */
using UnityEngine;

public class FloorData : ScriptableObject {
    public string m_floorNameLocalizedID;

    public FloorTypes m_floorType;

    public TowerManager.BuildingType m_buildingTpe = TowerManager.BuildingType.None;

    public ResourceManager.ResourcesTypes m_upgradeCostResourceType = ResourceManager.ResourcesTypes.Coins;

    public bool m_randomVisualization;

    public string m_stringToShopIcon;
    public string m_stringToFloorPrefab;

    public virtual FloorLeveledData[] m_floorLeveledData { get; set; }

}
