/*
 * Details window for a residential floor. It shows the floor's name, the reroll price and its
 * rabbit's stats from that rabbit type's data. Rerolling the look costs a fixed coin price, and a
 * shortfall opens the not-enough-resources window with the reroll as its callback. Moving or
 * closing tells the floor its details window closed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ResidentialFloorDetailsWindow : FloorDetails {
    public Text m_rerollPriceText;
    public Transform m_rabbitStats;
    public Text m_rabbitNameText;
    public Text m_rabbitProdcutionText;
    public Text m_rabbitProductionTimeText;
    public Text m_rabbitEatAmountText;
    public Text m_rabbitLvlUpPriceText;
    public Text m_rabbitLvlText;
    public Transform m_carrdogsImage;
    public Transform m_cookiesImage;
    public RectTransform m_lvlUpButton;

    public Button m_feedRabbit1HButton;
    public Button m_feedRabbit4HButton;
    public Button m_feedRabbitMaxHButton;

    public Text m_feedRabbit1HPrice;
    public Text m_feedRabbit4HPrice;
    public Text m_feedRabbitMaxHPrice;

    private ResidentialFloor m_floor;
    private RabbitController m_rabbit;
    private int m_rabbitInput;
    private ResourceManager.ResourcesTypes m_rabbitInputType;

    /// <summary>
    /// One fixed price, both shown on the label and charged.
    /// </summary>
    private const int c_rerollInteriorPrice = 10;
    private const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Floor;

    // Update is called once per frame
    void Update () {

    }

    public void InitializeSelf(ResidentialFloor floor)
    {
        m_floor = floor;
        // The stats panel is turned on here and hidden later if the rabbit's type has no data.
        m_rabbitStats.gameObject.SetActive(true);

        m_floorName.text = LocalizationSystem.m_Singleton.GetLocalizedString(FloorDataManager.Singleton.GetFloorData(floor.GetFloorType()).m_floorNameLocalizedID);

        m_rerollPriceText.text = c_rerollInteriorPrice.ToString();

        SetRabbitDetails();
    }

    public override void OnCloseClicked()
    {
        // The floor is told before the base close runs.
        m_floor.OnCloseDetailsWindow();
        base.OnCloseClicked();       
    }
      
       
    public void OnClickMoveFloor()
    {
        // Move mode starts first, then the window closes through the same path as the close
        // button.
        TowerManager.Singleton.StartMoveFloorMode();
        OnCloseClicked();
    }

    public void OnClickRerollFloorInterior()
    {
        // Coins are compared with the reroll price before spending.
        if (c_rerollInteriorPrice <= ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Coins))
        {
            VisualRerollAction();
        }
        else
        {
            UIManager.Singleton.OpenNotEnoughtresourcesWindow(VisualRerollAction, c_rerollInteriorPrice, ResourceManager.ResourcesTypes.Coins);
            Debug.Log("Not enought money");
        }
    }

    private void VisualRerollAction(bool fromGems = false)
    {
        // Coins are charged first, then the floor picks a new look.
        ResourceManager.Singleton.AddResource(-c_rerollInteriorPrice, ResourceManager.ResourcesTypes.Coins, ResourceSourceCategory.Floor, "RerollFloor", ResourceManager.AddMode.UpToLimt, true);
        m_floor.RerollVisual();
    }

    private void SetRabbitDetails()
    {
        // The floor must have a rabbit, since its type is read next.
        RabbitController rabbit = m_floor.GetFloorRabbit();
        m_rabbit = rabbit;
        RabbitData rabbitData = RabbitDataManager.Singleton.GetRabbitData(rabbit.GetRabbitType());

        if (rabbitData != null)
        {
            m_rabbitInput = rabbitData.m_productionInput;
            m_rabbitInputType = rabbitData.m_productionInputType;
            m_feedRabbit1HPrice.text = m_rabbitInput.ToString();
            // The 4-hour price is four times the hourly input: an input of 5 shows 20.
            m_feedRabbit4HPrice.text = (m_rabbitInput * 4).ToString();
            m_rabbitNameText.text = LocalizationSystem.m_Singleton.GetLocalizedString(rabbitData.m_rabbitNameLocalizedID);
            m_rabbitEatAmountText.text = rabbitData.m_productionInput.ToString();
            m_rabbitLvlText.text = "rabbitlvlTemp";
            m_rabbitLvlUpPriceText.text = rabbitData.m_upgradeCostPerLvl.ToString();

            // The level-up button is always made non-interactable here.
            m_lvlUpButton.GetComponent<Button>().interactable = false;

            // The cookies icon shows for cookie input, and the carrdogs icon shows for any other
            // input type.
            if (rabbitData.m_productionInputType == ResourceManager.ResourcesTypes.Cookies)
            {
                m_carrdogsImage.gameObject.SetActive(false);
                m_cookiesImage.gameObject.SetActive(true);
            }
            else
            {
                m_carrdogsImage.gameObject.SetActive(true);
                m_cookiesImage.gameObject.SetActive(false);
            }
        }
        else
        {
            // With no data for the rabbit's type, the stats panel is hidden and its labels keep
            // their old text.
            m_rabbitStats.gameObject.SetActive(false);
        }
    }

    public void OnFeedRabbit(int hours)
    {
    }

    public void OnFeedRabbitMax()
    {
    }
}
