/*
 * Build time and coin price for each floor, looked up by floor index.
 */
using System;
using UnityEngine;

public class TowerData : ScriptableObject {
    [Serializable]
    public class FloorInfo {
        public float buildTime = 30f;
        public int buildCoinPrice = 100;
    }

    public FloorInfo[] floorInfo;

    public FloorInfo GetFloorInfo(int floorIdx) {
        // Indexes past the end reuse the last entry: with 5 entries, index 7 gives entry 4.
        if (floorIdx < floorInfo.Length) {
            return floorInfo[floorIdx];
        }

        return floorInfo[floorInfo.Length-1];
    }
}
