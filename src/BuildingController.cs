/*
 * Owns the ordered list of floor holders that make up one building, stacking each one 245 units
 * above the last and saving the floor count under a key built from the building's prefix.
 * InitializeSelf must run first, as it sets the prefix, type and save key. LoadBuilding calls it,
 * recreates saved floors with LoadFloor, writes the count back and refreshes the add-floor button.
 * AddFloor builds a floor either at once or through the delayed minigame path and saves the new
 * count. The remaining methods forward mode changes and rabbit queries to each holder.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingController : MonoBehaviour
{
    /// <summary>
    /// List index equals the floor ID given to each holder and its position from the bottom;
    /// SwapFloors keeps the two in step.
    /// </summary>
    public List<TowerFloorHolder> m_buildingFloors;

    const string c_floorNumberSaveName = "NumberOfFloorsInBuilding";
    string m_floorNumberSaveName;

    public int NumFloors
    {
        get
        {
            return m_buildingFloors.Count;
        }
    }

    [SerializeField]
    TowerFloorHolder m_towerFloorPrefab;

    /// <summary>
    /// Local y of the next floor, kept at 245 times the floor count.
    /// </summary>
    float m_towerHeight;
    string m_buildingSavePrefix;

    public AddFloorButton m_addFloorButton;

    public TowerManager.BuildingType BuildingType { get { return m_buildingType; } }
    TowerManager.BuildingType m_buildingType;


    public void InitializeSelf(string buildingSavePrefix, TowerManager.BuildingType buildingType)
    {
        m_buildingSavePrefix = buildingSavePrefix;
        m_floorNumberSaveName = buildingSavePrefix + c_floorNumberSaveName;
        m_buildingType = buildingType;
        // This refresh sees no loaded floors yet; LoadBuilding refreshes again after loading.
        m_addFloorButton.SetupSelf();
    }

    public void LoadBuilding(string buildingSavePrefix, TowerManager.BuildingType buildingType)
    {
        InitializeSelf(buildingSavePrefix, buildingType);

        int numFloors = GameSaveManager.Singleton.GetInt(m_floorNumberSaveName, 0);

        int n = NumFloors;
        // Starts from holders already in the list, so with 3 present and 5 saved, two more are
        // loaded.
        for (int i = n; i < numFloors; i++)
        {
            LoadFloor();
        }

        // If the list already held more floors than were saved, the saved count is raised to
        // match.
        GameSaveManager.Singleton.SetInt(m_floorNumberSaveName, NumFloors);
        GameSaveManager.Singleton.Resave();

        m_addFloorButton.SetupSelf();
    }

    public void AddFloor(FloorTypes floorType, bool delayed)
    {
        if (floorType == FloorTypes.None)
        {
            return;
        }

        TowerFloorHolder newFloor = Instantiate(m_towerFloorPrefab, transform);
        newFloor.transform.localScale = new Vector3(1, 1, 1);
        newFloor.transform.localPosition = new Vector3(0, m_towerHeight, 0);
        // The ID is the count before Add, which becomes this holder's index.
        newFloor.InitializeSelf(m_buildingFloors.Count, m_buildingSavePrefix, this);

        if (delayed)
        {
            newFloor.DelayedBuildFloorWithMinigame(floorType);
        }
        else
        {
            newFloor.BuildFloor(floorType);
        }

        m_buildingFloors.Add(newFloor);
        // Height is recomputed from the count, e.g. 4 floors puts the next at y 980.
        m_towerHeight = NumFloors * 245f;

        GameSaveManager.Singleton.SetInt(m_floorNumberSaveName, NumFloors);
        GameSaveManager.Singleton.Resave();
    }

    public void LoadFloor()
    {
        TowerFloorHolder newFloor = Instantiate(m_towerFloorPrefab, transform);
        newFloor.transform.localScale = new Vector3(1, 1, 1);
        newFloor.transform.localPosition = new Vector3(0, m_towerHeight, 0);
        newFloor.InitializeSelf(m_buildingFloors.Count, m_buildingSavePrefix, this);
        newFloor.LoadFloorHolder();

        m_buildingFloors.Add(newFloor);
        m_towerHeight = NumFloors * 245f;
    }

    public void UpgradeFloor(int floorID, FloorTypes floorType, float delay)
    {
        // Only the sign of delay picks the path; its amount is not passed on.
        if (delay <= 0)
        {
            m_buildingFloors[floorID].BuildFloor(floorType);
        }
        else
        {
            m_buildingFloors[floorID].DelayedBuildFloor(floorType);
        }
    }

    public void SwapFloors(int floorA, int floorB)
    {
        // Afterwards floorA is the larger index, so one test bounds both: (2, 5) becomes A 5, B 2,
        // and is rejected when NumFloors is 5.
        if (floorB > floorA)
        {
            int t = floorA;
            floorA = floorB;
            floorB = t;
        }

        if (floorB < 0 || floorA >= NumFloors)
        {
            return;
        }

        // Each holder moves to the other's position, then the list entries swap so indices keep
        // matching positions.
        m_buildingFloors[floorA].PlaceFloorInPositionOfID(floorB);
        m_buildingFloors[floorB].PlaceFloorInPositionOfID(floorA);


        TowerFloorHolder temp = m_buildingFloors[floorA];
        m_buildingFloors[floorA] = m_buildingFloors[floorB];
        m_buildingFloors[floorB] = temp;
    }

    public float GetBuildingHeight()
    {
        // Also refreshes m_towerHeight as a side effect.
        return m_towerHeight = NumFloors * 245f;
    }

    public int GetSavedNumberOfFloors()
    {
        // Reads the save store with default 0, so it reflects the count last written by AddFloor
        // or LoadBuilding.
        return GameSaveManager.Singleton.GetInt(m_floorNumberSaveName, 0);
    }

    public void StartMoveFloorMode()
    {
        for (var i = 0; i < m_buildingFloors.Count; i++)
        {
            m_buildingFloors[i].SetMoveFloorMode(true);
        }
    }

    public void ChooseRabbitToWork(Workplace workplace)
    {
        for (var i = 0; i < m_buildingFloors.Count; i++)
        {
            m_buildingFloors[i].ChooseRabbitForWorkMode(workplace);
        }

    }

    public void EndChooseWorkForRabbitMode()
    {
        for (var i = 0; i < m_buildingFloors.Count; i++)
        {
            m_buildingFloors[i].EndChooseRabbitForWorkMode();
        }
    }

    public void SendRabbitToLoadedWorkplace(RabbitController rabbit, int floorID, int workplaceID)
    {
        // Out-of-range floor IDs are ignored without sending the rabbit.
        if (floorID < m_buildingFloors.Count && floorID >= 0)
        {
            m_buildingFloors[floorID].SendRabbitToLoadedWorkplace(rabbit, workplaceID);
        }
    }

    public bool IsFloorOfTypeBuild(FloorTypes tpe)
    {
        for (var i = 0; i < m_buildingFloors.Count; i++)
        {
            if (m_buildingFloors[i].FloorTpe == tpe)
            {
                return true;
            }
        }
        return false;
    }

    public TowerFloor GetFloor(int floorId)
    {
        // Equivalent to a bounds-checked index; an out-of-range ID returns null.
        for (var i = 0; i < m_buildingFloors.Count; i++)
        {
            if (i == floorId)
            {
                return m_buildingFloors[i].GetFloor();
            }
        }
        return null;
    }

    public int GetNumberOfRabbitInTower()
    {
        int c = 0;
        for (var i = 0; i < m_buildingFloors.Count; i++)
        {
            // Counts floors that report a rabbit, not individual rabbits.
            if (m_buildingFloors[i].CheckForRabbitOnFloor())
            {
                c++;
            }
        }
        return c;
    }

    public void InitliazieAddFloorButton()
    {
        m_addFloorButton.SetupSelf();
    }
}
