/*
 * A floor asset whose per-level entries come from a serialized FloorLeveledData array that the
 * overridden getter returns.
 */
using UnityEngine;

public class FloorDataDefaultLeveled : FloorData {
    
    [SerializeField]
    protected FloorLeveledData[] m_floorLeveledDataTab;

    public override FloorLeveledData[] m_floorLeveledData {
        get {
            if (m_floorLeveledDataTab != null) {
                return m_floorLeveledDataTab;
            }
            return null;
        }
    }
}
