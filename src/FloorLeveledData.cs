using UnityEngine;

/// <summary>
/// One entry for each upgrade level of a floor.
/// </summary>
[System.Serializable]
public class FloorLeveledData {   // gotta be serializable for scriptable objects
    public string m_stringToFloorPrefab;
    public int m_upgradeCost;
}
