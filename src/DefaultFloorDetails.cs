using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A details window for floors that are not residential.
/// </summary>
public class DefaultFloorDetails : FloorDetails {
    public Text m_floorDescriptionText;
    public Text m_floorLvlText;
    public Button m_upgradeFloorButton;

    private TowerFloor m_floor;


    public void InitializeSelf(TowerFloor floor)
    {
        m_floor = floor;
      
        m_floorName.text = LocalizationSystem.m_Singleton.GetLocalizedString(FloorDataManager.Singleton.GetFloorData(floor.GetFloorType()).m_floorNameLocalizedID);
        m_floorDescriptionText.text = "Czy coś takiego w ogóle będzie????";
        m_floorLvlText.text = m_floor.GetFloorLvl().ToString();
        // Upgrading is turned off when the floor is at its top level, and on again for any other
        // floor. For example, with 3 leveled entries the top level is 2.
        m_upgradeFloorButton.interactable = true;
        if(FloorDataManager.Singleton.GetFloorData(floor.GetFloorType()).m_floorLeveledData.Length == m_floor.GetFloorLvl() + 1)
        {
            m_upgradeFloorButton.interactable = false;
        }
    }

    public override void OnCloseClicked()
    {
        // The floor is told before the base close runs.
        m_floor.OnCloseDetailsWindow();
        base.OnCloseClicked();
    }


    public void OnClickMoveFloor()
    {
        // This enters move mode and closes the window, which also tells the floor it was closed.
        TowerManager.Singleton.StartMoveFloorMode();
        OnCloseClicked();
    }

    public void OnUpgradeFloor()
    {
        m_floor.UpgradeFloor();
    }

}
