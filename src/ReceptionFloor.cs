/*
 * Reception floor that shows an order-ready marker while OrderManager reports a ready active
 * order. It registers with ResourceManager at initialization and rechecks the marker on each
 * resource change, so the marker follows resource updates. It unregisters when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceptionFloor : TowerFloor, ResourceManager.ResourceManagerListener {
	int m_receptionLevel;

	public Transform m_rewardsPositionMin;
	public Transform m_rewardsPositionMax;

    [SerializeField] AlphaAndScaleAnim m_orderReadyAnim;
    [SerializeField] Image m_alphaToOrderReady;
    [SerializeField] GameObject m_orderTitleBg;

    public override void InitializeFloor(int floorID, FloorTypes floorType, int floorlvl, TowerFloorHolder holder)
	{
		base.InitializeFloor(floorID,floorType,floorlvl,holder);
		// Publishes this floor's level to TowerManager as the reception level.
		TowerManager.Singleton.ReceptionLvl = m_floorLvl;
        ResourceManager.Singleton.AddListener(this);
        SetIsReadyMarkActive();
	}

    public void ShowOrdersMenu()
    {
        // Orders open only from player XP level 3 up; below that the call does nothing.
        if (XPLevelManager.Singleton.GetCurrentLevel() >= 3)
        {
            UIManager.Singleton.OnOpenOrdersWindow(this);
        }
    }

    public void SetIsReadyMarkActive()
    {
        // Skipped when either serialized reference is unset; m_alphaToOrderReady is not checked
        // itself.
        if(m_orderReadyAnim != null && m_orderTitleBg != null)
        {
            if(OrderManager.Singleton.IsAnyActiveOrderReady())
            {
                m_orderReadyAnim.enabled = true;
                m_orderReadyAnim.gameObject.SetActive(true);
                m_alphaToOrderReady.gameObject.SetActive(true);
            }
            else
            {
                m_orderReadyAnim.enabled = false;
                m_orderReadyAnim.gameObject.SetActive(false);
                m_alphaToOrderReady.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Any resource type or amount of change triggers a recheck.
    /// </summary>
    public void OnRescouceUpdate(ResourceManager.ResourcesTypes type, int change)
    {
        SetIsReadyMarkActive();
    }

    protected override void OnDestroy()
    {
        ResourceManager.Singleton.DestroyListener(this);
    }
}
