/*
 * Shared base for floor detail windows: a name label and a floor holder.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloorDetails : UIWindow {
    public Text m_floorName;

    protected TowerFloorHolder m_floorHolder;
}
