/*
 * Drives the button that buys the next residential floor of a building and keeps the roof graphic
 * on top of the stack. SetupSelf is the single refresh point. It is called by BuildingController
 * on initialize and load, on every XP change through the listener registered in Start, and after
 * each purchase. It reads the saved floor count, moves the roof, and shows the button with a coin
 * price only while the XP level unlocks more floors than exist. For an empty building it swaps the
 * roof for a construction-site graphic. ButtonAddFloor checks coins and either buys at once or
 * passes AddFloor to the shortage window as a callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddFloorButton : MonoBehaviour, XPLevelManager.XPChangeListener
{
    public BuildingController m_buttonsBuildingController;
    protected float c_yOffset;
    public Text m_addFloorPriceText;
    /// <summary>
    /// Price of the next floor, written by SetupSelf and charged by AddFloor; ButtonAddFloor
    /// compares coins against the value from the last refresh.
    /// </summary>
    protected int m_price;
    const int c_startingFloors = 0;
    public Transform m_addFloorButton;
    [SerializeField]
    protected Text m_buttonText;
    [SerializeField]
    Transform m_buttonConstructionSiteTrans;
    [SerializeField]
    Transform m_placeForConstrucionSite;
    [SerializeField]
    SpriteRenderer m_roofSpriteRend;
    const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Floor;

    protected void Start()
    {
        XPLevelManager.Singleton.AddToXPChangeListenersList(this);
    }

    #region XPChange

    public void OnXPChanged(int currentXP)
    {
        SetupSelf();
    }

    #endregion

    protected void OnDestroy()
    {
        XPLevelManager.Singleton.RemoveListnerFromXPChangeListenersList(this);
    }

    public virtual void SetupSelf()
    {
        int residential = m_buttonsBuildingController.GetSavedNumberOfFloors();

        // The saved count defaults to 0, so this clamp only changes a negative stored value.
        if (residential < c_startingFloors)
        {
            residential = c_startingFloors;
        }

        int levelPosition = residential;

        SetRoofPosition(residential);

        int residentialFloorsUnlocked = XPLevelManager.Singleton.HowManyResidentialFloorsAreUnlocked();

        // Floors are indexed from zero, so with 2 built and 3 unlocked, levelPosition 2 is the
        // next floor and its price comes from GetFloorInfo(2).
        if (residentialFloorsUnlocked > levelPosition)
        {
            var tData = FloorDataManager.Singleton.GetTowerData(TowerManager.BuildingType.Residential);
            m_price = tData.GetFloorInfo(levelPosition).buildCoinPrice;

            m_addFloorPriceText.text = m_price.ToString();
            m_addFloorButton.gameObject.SetActive(true);

            m_buttonText.text = "Build " + LocalizationSystem.m_Singleton.GetLocalizedString(FloorDataManager.Singleton.GetFloorData(FloorTypes.ResidentialFloor).m_floorNameLocalizedID);
        }
        else
        {
            m_addFloorButton.gameObject.SetActive(false);
        }

        if(residential == 0)
        {
            ChangeToConstructionSiteGraphic();
        }
        else if (m_placeForConstrucionSite != null)
        {
            // Once a floor exists the holder is destroyed; Unity then compares the destroyed
            // object equal to null, so this branch runs only once.
            Destroy(m_placeForConstrucionSite.gameObject);
            m_roofSpriteRend.enabled = true;
            m_buttonText.gameObject.SetActive(true);
        }
    }

    private void ChangeToConstructionSiteGraphic()
    {
        // SetupSelf runs on every XP change; a site already placed is kept, not stacked.
        if (m_placeForConstrucionSite.childCount > 0)
            return;
        m_buttonText.gameObject.SetActive(false);
        m_roofSpriteRend.enabled = false;
        var c = Instantiate(Resources.Load("Tower/ConstructionSite"), m_placeForConstrucionSite) as GameObject;
        c.transform.localPosition = Vector3.zero;
    }

    protected void SetRoofPosition(int numberOfFloors)
    {
        // Each floor is 245 units tall, the same step BuildingController stacks by, so 3 floors
        // put the roof at 3 * 245 - 73.5 = 661.5.
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, numberOfFloors * 245f - 73.5f, gameObject.transform.localPosition.z);
    }

    public virtual void ButtonAddFloor()
    {
        if (ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Coins) >= m_price)
        {
            AddFloor();
        }
        else
        {
            // AddFloor becomes the callback, so the purchase completes only if the window invokes
            // it, using the price from the last SetupSelf.
            UIManager.Singleton.OpenNotEnoughtresourcesWindow(AddFloor, m_price, ResourceManager.ResourcesTypes.Coins);
        }
    }

    private void AddFloor(bool fromGems = false)
    {
        // Coins are deducted on both paths; only the world-space decrease effect is skipped when
        // fromGems is true.
        ResourceManager.Singleton.AddResource(-m_price, ResourceManager.ResourcesTypes.Coins, ResourceSourceCategory.Floor, "AddResidentialF");

        if (!fromGems)
        {
            ResourceManagerVisual.Singleton.ShowDecreaseEffectWorld(transform.position, -m_price, ResourceManager.ResourcesTypes.Coins);
        }

        // Passing true sends the floor through the delayed minigame build; the controller saves
        // the new count, which the SetupSelf below reads.
        m_buttonsBuildingController.AddFloor(FloorTypes.ResidentialFloor, true);

        PlayerAnalyticsManager.Singleton.OnResidentialFloorBuild(m_buttonsBuildingController.GetSavedNumberOfFloors());
        SetupSelf();
    }
}
