/*
 * Runs a production floor that creates one Workplace per configured slot and passes its
 * level-based output amount, type and production time to each one. The floor forwards its save,
 * load, move and upgrade calls to every workplace. Each workplace gets its own save prefix made
 * from the floor prefix and its index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductionFloor : TowerFloor
{
    #region FLOOR_DATA
    int m_floorProductionOutputAmount;
    ResourceManager.ResourcesTypes m_floorProductionOutputType;
    float m_productionTime;
    #endregion

    [SerializeField]
    Transform[] m_placesForWorkplace;
    /// <summary>
    /// Filled by InitializeFloor. Load, save, move and upgrade all loop over this array, so
    /// InitializeFloor has to run before them.
    /// </summary>
    Workplace[] m_workplaces;
    [SerializeField]
    Workplace m_workplacePrefab;

    #region PROD_FLOOR_UI
    /// <summary>
    /// This cost appears only in this constant in the code shown.
    /// </summary>
    const int c_hurryProductionCost = 5;
    public Text m_hurryProductionCostAmountText;
    public Button m_hurryProduction;
    /*Timer*/
    public Transform m_productionInfo;
    public Image m_productionInfoImage;
    public Text m_productionInfoText;
    public Text m_productionInfoAmountText;
    #endregion


    const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Floor;

    public override void LoadFloor(int floorID)
    {
        base.LoadFloor(floorID);

        // Runs after the base load, so each workplace loads its own state once the floor's state
        // is in place.
        for (int i = 0; i < m_workplaces.Length; i++)
        {
            m_workplaces[i].LoadWorkplace();
        }
    }

    public override void SaveFloor()
    {
        base.SaveFloor();
        for (int i = 0; i < m_workplaces.Length; i++)
        {
            m_workplaces[i].SaveWorkplace();
        }
    }

    public override void InitializeFloor(int floorID, FloorTypes floorType, int floorlvl, TowerFloorHolder floorHolder)
    {
            base.InitializeFloor(floorID, floorType, floorlvl, floorHolder);

            // Creates one workplace per place transform. With three places, the workplaces get
            // indexes 0, 1 and 2.
            m_workplaces = new Workplace[m_placesForWorkplace.Length];

            for (int i = 0; i < m_workplaces.Length; i++)
            {
                // Each workplace is parented to its place and then moved to that place's local
                // origin.
                m_workplaces[i] = Instantiate(m_workplacePrefab, m_placesForWorkplace[i]) as Workplace;
                m_workplaces[i].transform.localPosition = Vector3.zero;

                // The key suffix "_workplace" plus the index gives each workplace its own save
                // keys under this floor's prefix.
                m_workplaces[i].InitializeSelf(floorType, m_productionTime, m_floorProductionOutputAmount, m_floorProductionOutputType, m_floorSavePrefix + "_workplace" + i, m_floorID, i, this);

            }

            // The hurry button starts hidden.
            m_hurryProduction.gameObject.SetActive(false);

            InitializeUI();
    }

    public override void InitializeUI()
    {
        m_productionInfo.gameObject.SetActive(false);
    }

    protected override void LoadFloorData()
    {
        base.LoadFloorData();

        ProductionFloorData data = FloorDataManager.Singleton.GetFloorData(m_floorType) as ProductionFloorData;

        m_floorProductionOutputType = data.m_productionOutputType;

        // The leveled data is indexed by the floor's level. It supplies the output per cycle and
        // the cooldown used as the production time.
        m_floorProductionOutputAmount = ((ProductionFloorData.FloorProductionLeveledData)data.m_floorLeveledData[m_floorLvl]).m_productionOutput;
        m_productionTime = ((ProductionFloorData.FloorProductionLeveledData)data.m_floorLeveledData[m_floorLvl]).m_cooldownTime;

    }


    public float GetProductionTime()
    {
        return m_productionTime;
    }

    public override void SendRabbitToLoadedWorkplace(RabbitController rabbit, int workplaceID)
    {
        // An out-of-range workplace ID is ignored, so the rabbit is not loaded anywhere.
        if (workplaceID < m_workplaces.Length && workplaceID >= 0)
        {
            m_workplaces[workplaceID].LoadRabbitToWorkplace(rabbit);
        }
    }
    
    /// <summary>
    /// The workplaces take the moved floor's ID and keys, as InitializeFloor gives them, before the
    /// floor saves them there.
    /// </summary>
    public override void UpdateFloorToNewPosition(int newFloorID)
    {
        for (int i = 0; i < m_workplaces.Length; i++)
        {
            // Builds the same key pattern as InitializeFloor, using the new floor ID in place of
            // the old prefix.
            m_workplaces[i].UpdateWorkplaceToNewPosition(newFloorID, "Floor_" + newFloorID.ToString() + "_workplace" + i);
        }
        base.UpdateFloorToNewPosition(newFloorID);
    }

    public override void OnUpgradeBeforeDestroy()
    {
        for (int i = 0; i < m_workplaces.Length; i++)
        {
            // Every workplace gets its upgrade callback before the base floor handles its own.
            m_workplaces[i].OnUpgradeBeforeDestroy();
        }

        base.OnUpgradeBeforeDestroy();
    }
}
