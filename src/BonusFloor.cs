/*
 * A tower floor that raises the storage cap of one resource by a per-level bonus while it stands
 * in a tower, and shows that storage's fill on a bar. InitializeFloor marks it as built and runs
 * the base setup. InitBonus then adds the bonus to the cap and subscribes to resource and cap
 * changes, both of which refresh the bar. OnDestroy subtracts the same bonus only if it was added,
 * and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusFloor : TowerFloor, ResourceManager.ResourceManagerListener, ResourceManager.ResourceManagerMaxListener
{
    [SerializeField]
    MagazinePopUp m_storageBar;

    [SerializeField]
    ResourceManager.StorageTypes m_bonusType;
    int m_maxResizeAmount;
    bool isBuildedInTower;
    public RoadAlphaChanger m_alphaChanger;

    void InitBonus()
    {
        // Runs after base.InitializeFloor, so m_maxResizeAmount and m_bonusType must already hold
        // the values from LoadFloorData.
        ResourceManager.Singleton.AddResourcesMax(m_maxResizeAmount, m_bonusType);
        ResourceManager.Singleton.AddListener(this);
        ResourceManager.Singleton.AddListenerForMax(this);
        FillStorageBar();
    }

    public override void InitializeFloor(int floorID, FloorTypes floorType, int floorlvl, TowerFloorHolder floorHolder)
    {
        isBuildedInTower = true;
        base.InitializeFloor(floorID, floorType, floorlvl, floorHolder);
        InitBonus();
    }

    protected override void LoadFloorData()
    {
        var fData = FloorDataManager.Singleton.GetFloorData(m_floorType) as BonusFloorData;
        // The leveled data array is indexed by m_floorLvl, so the bonus grows with the floor's
        // level.
        m_maxResizeAmount = (fData.m_floorLeveledData[m_floorLvl] as BonusFloorData.FloorBonusLeveledData).m_bonus;
        // Overwrites the serialized m_bonusType with the type from the floor data.
        m_bonusType = fData.m_bonusResourceType;
    }

    public void OnShowMagazineDetails()
    {
        // Taps are ignored unless the floor is nearly opaque, an alpha factor of at least 0.9.
        if (m_alphaChanger.AlphaFactor >= 0.9f)
        {
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitBtnClick);
            UIManager.Singleton.OnOpenMagazineWindow(m_bonusType);
        }
    }

    void OnDestroy()
    {
        // A copy never initialized in a tower never added a bonus, so it must not lower the cap.
        if (isBuildedInTower)
        {
            ResourceManager.Singleton.AddResourcesMax(-m_maxResizeAmount, m_bonusType);
        }

        ResourceManager.Singleton.DestroyListener(this);
        ResourceManager.Singleton.DestroyListenerForMax(this);
    }

    void FillStorageBar()
    {
        if (m_storageBar != null)
        {
            m_storageBar.FillForStaticDisplay(ResourceManager.Singleton.GetStorageFill(m_bonusType), ResourceManager.Singleton.GetResourcesMax(m_bonusType), m_bonusType);
        }
    }

    public void OnRescouceUpdate(ResourceManager.ResourcesTypes type, int change)
    {
        FillStorageBar();
    }

    public void OnResourceMaxUpdate(ResourceManager.StorageTypes type, int change)
    {
        FillStorageBar();
    }
}
