/*
 * A registry of built floors, kept in separate commercial and residential lists, whose listeners
 * hear about each floor that is added or removed. Floors enter through AddFloorToManager and leave
 * through DeleteFloorFromManager. Both methods change the list first and then pass the floor's ID
 * and building to the listeners in the order they registered. The lookups scan the list for the
 * given building and return the first floor whose type or ID matches, or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorManager : MonoBehaviour {
    public interface                                    FloorManagerListener {
        void                                            OnFloorBuild(int floorID, TowerManager.BuildingType building);
        void                                            OnFloorDestroyed(int floorID, TowerManager.BuildingType building);
    }

    private static FloorManager                             m_singleton     = null;

    private List<TowerFloor>                                m_commercialFloors;
    private List<TowerFloor>                                m_residentialFloors;
    /// <summary>
    /// A List allows the same listener twice, in which case it is called twice, and Remove drops
    /// only one occurrence.
    /// </summary>
    private List<FloorManagerListener>                      m_resourceListeners = new List<FloorManagerListener>();

    public                                                  FloorManager() {}

    /// <summary>
    /// On first access it instantiates the "FloorManager" prefab and caches its component; the
    /// floor lists are created in that object's Awake.
    /// </summary>
    public static FloorManager Singleton {
        get {
            if (m_singleton == null) {
                var inst    = Resources.Load("FloorManager") as GameObject;
                GameObject instantiatedObject   = (GameObject)Instantiate(inst);
                m_singleton = instantiatedObject.GetComponent<FloorManager>();
            }

            return m_singleton;
        }
    }

    private void BroadcastFloorBuild(int floorID, TowerManager.BuildingType building) {
        // Count is read again on each step, so a listener added during a callback is also called
        // in the same pass.
        for (int i = 0; i < m_resourceListeners.Count; ++i) {
            m_resourceListeners[i].OnFloorBuild(floorID, building);
        }
    }

    private void BroadcastFloorDestoyed(int floorID, TowerManager.BuildingType building) {
        for (int i = 0; i < m_resourceListeners.Count; ++i) {
            m_resourceListeners[i].OnFloorDestroyed(floorID, building);
        }
    }

    public void AddListener(FloorManagerListener listener) {
        m_resourceListeners.Add(listener);
    }

    public void DestroyListener(FloorManagerListener listener) {
        m_resourceListeners.Remove(listener);
    }

    private void Awake() {
        m_commercialFloors                      = new List<TowerFloor>();
        m_residentialFloors                     = new List<TowerFloor>();
    }

    public void AddFloorToManager(TowerFloor floor, TowerManager.BuildingType buildingType) {
        switch (buildingType) {
            case TowerManager.BuildingType.Commercial:
                m_commercialFloors.Add(floor);
                break;

            case TowerManager.BuildingType.Residential:
                m_residentialFloors.Add(floor);
                break;
        }

        // Listeners hear of the floor after it is stored, so calling GetFloor with its ID from
        // OnFloorBuild finds it.
        BroadcastFloorBuild(floor.GetFloorID(), buildingType);
    }

    public void DeleteFloorFromManager(TowerFloor floor, TowerManager.BuildingType buildingType) {
        switch (buildingType) {
            case TowerManager.BuildingType.Commercial:
                m_commercialFloors.Remove(floor);
                break;

            case TowerManager.BuildingType.Residential:
                m_residentialFloors.Remove(floor);
                break;
        }

        // The floor is already out of its list when listeners hear of it, so GetFloor with its ID
        // no longer finds this floor.
        BroadcastFloorDestoyed(floor.GetFloorID(), buildingType);
    }

    public TowerFloor GetFloorOfType(FloorTypes floortpe, TowerManager.BuildingType buildingType) {
        switch (buildingType) {
            case TowerManager.BuildingType.Commercial:
                foreach (TowerFloor floor in m_commercialFloors) {
                    // Returns the first match in insertion order; later floors of the same type
                    // cannot be reached through this method.
                    if (floor.GetFloorType() == floortpe) {
                        return floor;
                    }
                }
                break;

            case TowerManager.BuildingType.Residential:
                foreach (TowerFloor floor in m_residentialFloors) {
                    if (floor.GetFloorType() == floortpe) {
                        return floor;
                    }
                }
                break;
        }

        return null;
    }

    public TowerFloor GetFloor(int floorID, TowerManager.BuildingType buildingTpe) {
        switch (buildingTpe) {
            case TowerManager.BuildingType.Commercial:
                foreach (TowerFloor floor in m_commercialFloors) {
                    // As with the type lookup, the earliest added floor wins when two floors share
                    // an ID.
                    if (floor.GetFloorID() == floorID) {
                        return floor;
                    }
                }
                break;

            case TowerManager.BuildingType.Residential:
                foreach (TowerFloor floor in m_residentialFloors) {
                    if (floor.GetFloorID() == floorID) {
                        return floor;
                    }
                }
                break;
        }

        return null;
    }
}
