/*
 * Extends the default leveled floor asset with three Vector2 level ranges, charge storage,
 * per-charge recharge time and a resource type.
 */
using UnityEngine;

public class MinigameFloorData : FloorDataDefaultLeveled {

    public Vector2 m_easyLevelRange;
    public Vector2 m_mediumLevelRange;
    public Vector2 m_hardLevelRange;

    public int m_minigameMaxChargesStored;
    public float m_minigameRechargeOneChargeTime;

    public ResourceManager.ResourcesTypes m_minigameResource;
}
