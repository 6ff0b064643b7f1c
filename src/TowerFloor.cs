/*
 * Base for tower floors: keeps the floor's ID, type, level and holder, and saves level and type
 * under the prefix "Floor_<id>". InitializeFloor must run first, since it sets the fields and the
 * prefix every later save uses; it then calls the LoadFloorData hook, raises the build event and
 * joins CollectablesManager's listeners. Many virtual members are empty hooks for subclasses.
 */
using UnityEngine;
using System;

public class TowerFloor : MonoBehaviour, CollectablesManager.CollectedResourceListner{


	protected int m_floorID;
	protected string m_floorSavePrefix;

	protected int m_floorLvl;
	protected FloorTypes m_floorType;
	protected TowerFloorHolder m_floorHolder;

	public virtual void SaveFloor()
	{
		// Level goes to "<prefix>_Lvl" and the type to the bare prefix, e.g. "Floor_2_Lvl" and
		// "Floor_2".
		GameSaveManager.Singleton.SetInt (m_floorSavePrefix + "_Lvl", m_floorLvl);
		GameSaveManager.Singleton.SetInt (m_floorSavePrefix, (int)m_floorType);
        GameSaveManager.Singleton.Resave();
	}

	public virtual void LoadFloor(int floorID)
	{ 

	}

	public virtual void InitializeFloor(int floorID, FloorTypes floorType, int floorlvl, TowerFloorHolder floorHolder)
	{
        m_floorHolder = floorHolder;
		m_floorType = floorType;
		m_floorLvl = floorlvl;
		m_floorID = floorID;
        m_floorSavePrefix = "Floor_" + m_floorID.ToString();
        // Runs after the prefix is built so overrides can read saved keys.
        LoadFloorData();
        EventManager.Singleton.OnBuildFloorEvent(floorID, floorType, floorHolder.BuildingType);
        CollectablesManager.Singleton.AddCollectedResourceListner(this);
    }

    public virtual void InitializeUI ()
	{
	}

    protected virtual void LoadFloorData() 
    {
    }

    /// <summary>
    /// Rebuilds the prefix from the new ID and writes the floor under it.
    /// </summary>
    public virtual void UpdateFloorToNewPosition(int newFloorID)
    {
        m_floorID = newFloorID;
        m_floorSavePrefix = "Floor_" + m_floorID.ToString();
        SaveFloor();
    }

    #region buildNewFloors
    public void UpgradeFloor()
	{
  
		FloorData floorDat = FloorDataManager.Singleton.GetFloorData (m_floorType);

        // Asks the holder to upgrade only while the current level is below the type's maximum.
        if(FloorDataManager.Singleton.GetFloorMaxUpgradeLevel(m_floorType) > m_floorLvl)
		    m_floorHolder.OnUpgradeFloorButton();
	}

	public virtual void SetBuildTimer (DateTime time)
	{
	}
    #endregion

    public FloorTypes GetFloorType()
    {
        return m_floorType;
    }
    public int GetFloorLvl()
    {
        return m_floorLvl;
    }
    public int GetFloorID()
    {
        return m_floorID;
    }

    #region Workplace
    public virtual void OnOpenDetailsWindow()
    {
        UIManager.Singleton.OpenFloorDetails(this);        
    }

    public virtual void OnCloseDetailsWindow()
    {
        
        m_floorHolder.OnCloseDetailsWindow();
    }

    public virtual void ChooseRabbitForWorkMode (Workplace workplace)
	{
	}

	public virtual void EndChooseRabbitForWorkMode ()
	{
	}

	#endregion

    public virtual void SendRabbitToLoadedWorkplace(RabbitController rabbit, int workplaceID)
    {

    }
    

	public virtual void OnUpgradeBeforeDestroy ()
	{
		
	}

	/// <summary>
	/// Building type name, a space and the floor ID, such as "&lt;type&gt; 4" for floor 4.
	/// </summary>
	public virtual string GetListnerId ()
	{
		TowerManager.BuildingType bulTpe = FloorDataManager.Singleton.GetFloorData (m_floorType).m_buildingTpe;
        string savingPrefix = bulTpe.ToString() + " " + m_floorID.ToString();
        return savingPrefix;
	}

	public virtual void OnListnersResourceCollected ()
	{
		
	}

    public virtual void DestroySelf ()
	{
        Destroy (gameObject);
	}

    protected virtual void OnDestroy()
    {
        // Removes this floor from FloorManager under its holder's building type, so m_floorHolder
        // must be set by then.
        FloorManager.Singleton.DeleteFloorFromManager(this, m_floorHolder.BuildingType);
        // A destroyed floor leaves the collected-resource listeners; at scene unload the manager may be gone first.
        if (CollectablesManager.Singleton != null)
            CollectablesManager.Singleton.RemoveCollectedResourceListner(this);
    }

    /// <summary>
    /// Base floors never hold a rabbit.
    /// </summary>
    public virtual bool GetIfRabbitOnFloor()
    {
        return false;
    }
}
