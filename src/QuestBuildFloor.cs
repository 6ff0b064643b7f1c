/*
 * Ends the quest when a floor with the given ID, floor type and building type is built. QuestInit
 * subscribes to the build-floor event and, when automatic adjustment is on, replaces the inspector
 * floor type. Because QuestLoad runs QuestInit first, IsQuestValid already compares against the
 * adjusted type. Both QuestEnd and OnDestroy unsubscribe, and removing a handler that is no longer
 * attached does nothing for a C# event.
 */
using UnityEngine;
using System;

public class QuestBuildFloor : Quest
{
    public int m_questFloorID;
    public TowerManager.BuildingType m_questbuildingType;
    [Header("Will be ignored if Automatic Floor Type Adjustment is on")]
    public FloorTypes m_questFloorType;
    [Header("Optional")]
    public FloorTypes[] m_floorTypesWhichMakeQuestInvalid;
    public bool m_automaticFloorTypeAdjustment = true;
   
    public override void QuestInit(bool fromload = false)
    {
        base.QuestInit();
        EventManager.Singleton.BuildFloorEvent += CheckForQuestEnd;
        if (m_automaticFloorTypeAdjustment)
        {
            if(m_questbuildingType == TowerManager.BuildingType.Residential)
            {
                m_questFloorType = FloorTypes.ResidentialFloor;
            }
            else if(m_questbuildingType == TowerManager.BuildingType.Commercial)
            {
                // For commercial buildings the expected floor type comes from XPLevelManager for
                // this floor ID; other building types keep the inspector value.
                m_questFloorType = XPLevelManager.Singleton.GetFloor(m_questFloorID);
            }
        }
    }

    public override bool IsQuestValid()
    {
        TowerFloor checkedFloor = TowerManager.Singleton.GetFloor(m_questFloorID, m_questbuildingType);
        // No floor exists at that ID yet, so the quest can still be completed.
        if (checkedFloor == null)
            return true;
        Debug.Log(checkedFloor.GetFloorType());
        if (checkedFloor.GetFloorType() == m_questFloorType)
            return false;
        foreach (FloorTypes type in m_floorTypesWhichMakeQuestInvalid)
        {
            if (type == checkedFloor.GetFloorType())
                return false;
        }
        return true;
    }

    protected override void OnDestroy()
    {
        EventManager.Singleton.BuildFloorEvent -= CheckForQuestEnd;
        base.OnDestroy();
    }

    public void CheckForQuestEnd(object sender, EventArgs arg)
    {
        // The event arguments must be BuildFloorEventArgs; any other type throws
        // InvalidCastException here.
        EventManager.BuildFloorEventArgs args = (EventManager.BuildFloorEventArgs)arg;
        if (args.floorID == m_questFloorID && args.floorType == m_questFloorType && m_questbuildingType == args.building)
        {
            QuestEnd();
        }
    }

    protected override void QuestEnd()
    {
        EventManager.Singleton.BuildFloorEvent -= CheckForQuestEnd;
        base.QuestEnd();
    }
}
