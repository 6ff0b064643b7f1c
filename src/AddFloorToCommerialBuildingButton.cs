/*
 * Specialises the floor button for the commercial building, where the floor type for the next
 * position comes from XPLevelManager.GetFloor and the minimum count is 1. SetupSelf does not wait
 * for a tap: the first call starts a 1.5 second Delay coroutine, which sets the delay flag and
 * calls SetupSelf again. From then on SetupSelf adds unlocked floors recursively, without the
 * minigame, until GetFloor returns None. Nothing happens until the residential building has a
 * saved floor. ButtonAddFloor and the private AddFloor keep a coin-checked purchase path that uses
 * the minigame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AddFloorToCommerialBuildingButton : AddFloorButton {

    const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Floor;

    FloorTypes m_buyFloorType;
    /// <summary>
    /// Hides the base class's 0; only this class's SetupSelf reads it, so a saved count of 0 is
    /// treated as 1.
    /// </summary>
    const int c_startingFloors = 1;

    Coroutine m_delayCoroutine;
    bool delay;
    public override void SetupSelf()
    {
        int commersailFloors = Mathf.Max(c_startingFloors, m_buttonsBuildingController.GetSavedNumberOfFloors());
        int levelPosition = commersailFloors;

        SetRoofPosition(commersailFloors);

        FloorTypes floorToBuilf = XPLevelManager.Singleton.GetFloor(levelPosition);

        // Without a residential floor the button is hidden and delay is cleared, so the 1.5 second
        // wait runs again later.
        if (TowerManager.Singleton.GetSavedNumberOfFloors(TowerManager.BuildingType.Residential) < 1)
        {
            m_addFloorButton.gameObject.SetActive(false);
            delay = false;
            return;
        }

        if (floorToBuilf == FloorTypes.None)
        {
            m_addFloorButton.gameObject.SetActive(false);
            delay = false;
        }
        else
        {
            // With delay set, each pass adds the floor for free and recurses; the added floor
            // raises the saved count, so the next pass looks up the following position until
            // GetFloor gives None and clears delay.
            if (delay)
            {
                m_addFloorButton.gameObject.SetActive(true);

                m_buttonText.text = "Build " + LocalizationSystem.m_Singleton.GetLocalizedString(FloorDataManager.Singleton.GetFloorData(floorToBuilf).m_floorNameLocalizedID);

                m_price = FloorDataManager.Singleton.GetTowerData(TowerManager.BuildingType.Commercial).GetFloorInfo(levelPosition).buildCoinPrice;

                m_addFloorPriceText.text = m_price.ToString();

                m_buttonsBuildingController.AddFloor(floorToBuilf, false);
                SetupSelf();
            }
            else
            {
                // The null guard keeps repeated XP changes from starting several timers at once.
                if (m_delayCoroutine == null)
                {
                    m_delayCoroutine = StartCoroutine(Delay());
                }
            }
        }
    }

    private IEnumerator Delay()
    {
        yield return new WaitForSeconds(1.5f);
        delay = true;
        SetupSelf();
        // Cleared only after the nested SetupSelf returns, so calls made during it cannot start a
        // second coroutine.
        m_delayCoroutine = null;
    }

    public override void ButtonAddFloor()
    {
        int commersailFloors = m_buttonsBuildingController.GetSavedNumberOfFloors();
        int levelPosition = commersailFloors;

        // Uses the raw saved count without the minimum of 1, and caches the type so AddFloor,
        // possibly invoked later from the shortage window, builds the same floor.
        m_buyFloorType = XPLevelManager.Singleton.GetFloor(levelPosition);

        if (m_buyFloorType == FloorTypes.None)
        {
            return;
        }

        m_price = FloorDataManager.Singleton.GetTowerData(TowerManager.BuildingType.Commercial).GetFloorInfo(levelPosition).buildCoinPrice;

        if (ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Coins) >= m_price)
        {
            AddFloor();
        }
        else
        {
            UIManager.Singleton.OpenNotEnoughtresourcesWindow(AddFloor, m_price, ResourceManager.ResourcesTypes.Coins);
        }
    }

    private void AddFloor(bool fromGems = false)
    {
        ResourceManager.Singleton.AddResource(-m_price, ResourceManager.ResourcesTypes.Coins, ResourceSourceCategory.Floor, "AddCommercialF");

        if (!fromGems)
        {
            ResourceManagerVisual.Singleton.ShowDecreaseEffectWorld(transform.position, -m_price, ResourceManager.ResourcesTypes.Coins);
        }

        // Delayed true routes this paid floor through the construction minigame, unlike the free
        // floors added in SetupSelf.
        m_buttonsBuildingController.AddFloor(m_buyFloorType, true);

        PlayerAnalyticsManager.Singleton.OnCommercialFloorBuild(m_buttonsBuildingController.GetSavedNumberOfFloors());

        SetupSelf();
    }
}
