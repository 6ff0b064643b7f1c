/*
 * A shop window that lists rabbits to buy, one per RabbitShopPlace. The list is refilled on a
 * schedule, on a paid reroll, and place by place after a purchase. Start sets each place up with
 * its index and loads the saved offers, or generates new ones if the saved refill time has passed.
 * Update shows a countdown and triggers the refill when due, in both cases only once the clock is
 * synced with the server. Purchases come in from RabbitInfo and are kept in the m_buy fields;
 * BuyRabbit spends the price, hands the rabbit to the residential floor and refills that place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RabbitShop : UIWindow
{
    private const int c_hourOfFirstRerollInTheDay = 4;
    private const int c_hoursBetweenRerolls = 8;
    public Text m_rabbitRerollPriceText,m_newCandidatesTimerText;
    private ResidentialFloor m_rabbitFloor;
    [SerializeField] private RabbitShopPlace[] m_rabbitShopPlaces;
    private RabbitShopPlace[] m_rabbitsInShop;
    [SerializeField] List<RabbitTypes> m_tutorialRabbits;
    private int m_firstRabbitSeen;
    private int m_rabbitsSeenInShop = 4;
    private Vector3 m_startingPosition;
    private const float c_rabbitOffsetX = 220.0f;  //Shop rabbit places offset (x direction)
    private const float c_rabbitOffsetY = 100.0f; //Shop rabbit place offset (y direction)
    private const float c_rabbitWidth = 100.0f;   //Shop rabbit place width
    private const float c_rabbitHeight = 150.0f;  //Shop rabbit place height
    private const string c_rabbitShopSavePrefix = "RabbitShopTimer";
    private const int c_newRabbitsInShopDelay = 18000;            //Delay for new rabbits in rabbit shop (in seconds)
    private const int c_rerollShopPrice = 5;                      //Price of rerolling rabbit shop (in gems)
    private const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.RabbitShop;


    private float c_shopIconsDelay = 0.5f;
    private System.DateTime m_newRabbitsInShopTime;

    private int m_buyPrice;
    private ResourceManager.ResourcesTypes m_buyResourceType;
    private RabbitInShopData m_buyRabbitInShopData;

    public override void Start()
    {
        m_rabbitRerollPriceText.text = (c_rerollShopPrice).ToString();

        for (int i = 0; i < m_rabbitShopPlaces.Length; i++)
        {
            m_rabbitShopPlaces[i].Initialize(i, this);
        }

        LoadRabbitShop();
    }

    protected override void Update()
    {
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
            return;
        
        string newCandidates = LocalizationSystem.m_Singleton.GetLocalizedString("New Candidates");
        var timeLeft = m_newRabbitsInShopTime - TimeManagerTD.Singleton.GetCurrDateTime();
        // Only hours, minutes and seconds of the remaining span are printed, each padded to two
        // digits, so 7:05:09 left shows as 07:05:09.
        newCandidates = LocalizationSystem.m_Singleton.AddParamToText(newCandidates, "%time", timeLeft.Hours.ToString().PadLeft(2, '0') + ":" + timeLeft.Minutes.ToString().PadLeft(2, '0') + ":" + timeLeft.Seconds.ToString().PadLeft(2, '0'));
        m_newCandidatesTimerText.text = newCandidates;

        if (m_newRabbitsInShopTime < TimeManagerTD.Singleton.GetCurrDateTime())
        {
            GenerateRabbits();
        }
    }

    private void GenerateRabbits()
    {
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
            return;
        //Cyclic Generation time : 4:00, 12:00, 20:00
        int hourDifSinceFirstRabbitReroll = TimeManagerTD.Singleton.GetCurrDateTime().Hour + c_hourOfFirstRerollInTheDay;

        // Integer division floors before CeilToInt, so this picks the next slot after the current
        // hour. At 10:xx, (10+4)/8 = 1 gives 1*8+4 = 12:00. At 20:xx, 24/8 = 3 gives 28, which the
        // TimeSpan below turns into 04:00 the next day.
        int hourOfNextRabbitRreroll = Mathf.CeilToInt(hourDifSinceFirstRabbitReroll / c_hoursBetweenRerolls) * c_hoursBetweenRerolls + c_hourOfFirstRerollInTheDay;



        m_newRabbitsInShopTime = TimeManagerTD.Singleton.GetCurrDateTime().Date + new System.TimeSpan(hourOfNextRabbitRreroll, 0, 0);

        // Fallback that puts the refill eight hours from now if the computed time has already
        // passed.
        if (m_newRabbitsInShopTime < TimeManagerTD.Singleton.GetCurrDateTime())
            m_newRabbitsInShopTime = TimeManagerTD.Singleton.GetCurrDateTime() + new System.TimeSpan(c_hoursBetweenRerolls, 0, 0);
        
        PeriodicFeatureTimerCharges.SaveDateTimeNoResave(c_rabbitShopSavePrefix, m_newRabbitsInShopTime);

        // Each generated type joins the exclusion list, so later places avoid rabbits already
        // shown while enough remain. In the tutorial the first places get the m_tutorialRabbits
        // types in order.
        List<RabbitTypes> excludedTypes = new List<RabbitTypes>(m_rabbitShopPlaces.Length);
           
        if(MomTutorialManager.Singleton.IsTutorialInProgress)
        {
            for (int i = 0; i < m_rabbitShopPlaces.Length; i++)
            {
                RabbitTypes generatedType;
                if (i < m_tutorialRabbits.Count)
                    generatedType = m_rabbitShopPlaces[i].GenerateNewRabbitInShopPlace(m_tutorialRabbits[i]);
                else
                    generatedType = m_rabbitShopPlaces[i].GenerateNewRabbitInShopPlace(excludedTypes);
                excludedTypes.Add(generatedType);
            }
        }
        else
        {
            for (int i = 0; i < m_rabbitShopPlaces.Length; i++)
            {
                RabbitTypes generatedType = m_rabbitShopPlaces[i].GenerateNewRabbitInShopPlace(excludedTypes);
                excludedTypes.Add(generatedType);
            }
        }
    }
     
    private void LoadRabbitShop()
    {
        m_newRabbitsInShopTime = PeriodicFeatureTimerCharges.LoadDateTime(c_rabbitShopSavePrefix);

        // A load that returns this fixed date regenerates straight away, without the time check
        // below; GenerateRabbits still returns early if the clock is not synced.
        if (m_newRabbitsInShopTime == new System.DateTime(2012, 12, 24, 4, 46, 32))
        {
            GenerateRabbits();
            return;
        }

        // Saved offers are kept until the refill time has passed on a synced clock; an unsynced
        // clock always loads the saved places.
        if (m_newRabbitsInShopTime < TimeManagerTD.Singleton.GetCurrDateTime() && TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            GenerateRabbits();
        }
        else
        {
            for (int i = 0; i < m_rabbitShopPlaces.Length; i++)
            {
                m_rabbitShopPlaces[i].LoadRabbitShopPlace();
            }
        }
    }

    /// <summary>
    /// A reroll costs c_rerollShopPrice (5) gems, checked before they are taken. It also moves the
    /// next scheduled refill, because GenerateRabbits recomputes it.
    /// </summary>
    public void OnRerollRabbitsInShop()
    {
        if (ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Gems) < c_rerollShopPrice)
        {
            ConfirmationPopup.Singleton.Show("not_enough_gems", null, ConfirmationPopup.Mode.OK_Only);
            return;
        }
        ResourceManager.Singleton.AddResource(-c_rerollShopPrice, ResourceManager.ResourcesTypes.Gems, c_sourceForResourcesAnalytics, "RerollRabbits", ResourceManager.AddMode.UpToLimt, true);
        GenerateRabbits();
    }

    public void InitializeSelf(ResidentialFloor rabbitFloor)
    {
        // The floor stored here is where BuyRabbit adds the rabbit and plays the spending effect,
        // so it must be set before any purchase.
        m_rabbitFloor = rabbitFloor;
        // In the tutorial the shop is regenerated so that the tutorial rabbits are on offer. On a
        // first open this runs before Start, so the places are set up here too.
        if (MomTutorialManager.Singleton.IsTutorialInProgress)
        {
            for (int i = 0; i < m_rabbitShopPlaces.Length; i++)
                m_rabbitShopPlaces[i].Initialize(i, this);
            GenerateRabbits();
        }
    }

    public override void OnCloseClicked()
    {
        base.OnCloseClicked();
    }

    public void OnRabbitClicked(RabbitTypes rabbitType, RabbitInShopData rabInShopData)
    {
        // During the tutorial the info window opens in tutorial mode, which buys the rabbit at
        // once.
        if (MomTutorialManager.Singleton.IsTutorialInProgress)
        {
            UIManager.Singleton.OpenRabbitShopInfoWindow(rabbitType, rabInShopData, this, true);
        }
        else
            UIManager.Singleton.OpenRabbitShopInfoWindow(rabbitType, rabInShopData, this);
    }

    public void OnBuyRabbitClicked(RabbitInShopData rabbitInShopData, ResourceManager.ResourcesTypes priceResourceType, int priceAmount, Vector3 purcheaseHUDPosition)
    {
        // The purchase is kept in fields because BuyRabbit may run later, as the callback of the
        // not-enough-resources window, and reads them then.
        m_buyPrice = priceAmount;
        m_buyResourceType = priceResourceType;
        m_buyRabbitInShopData = rabbitInShopData;

        if (ResourceManager.Singleton.GetResourceAmount(priceResourceType) >= priceAmount)
        {
            BuyRabbit();
        }
        else
        {
            if (priceResourceType == ResourceManager.ResourcesTypes.Gems)
                ConfirmationPopup.Singleton.Show("not_enough_gems", null, ConfirmationPopup.Mode.OK_Only);
            else
            {
                UIManager.Singleton.OpenNotEnoughtresourcesWindow(BuyRabbit, priceAmount, priceResourceType);
            }
                
        }
    }

    /// <summary>
    /// The decrease effect is skipped when fromGems is true. Place IDs match array indices because
    /// Start passes each index to Initialize. The bought place is refilled with no exclusions and
    /// may repeat another place's rabbit.
    /// </summary>
    private void BuyRabbit(bool fromGems = false)
    {
        ResourceManager.Singleton.AddResource(-m_buyPrice, m_buyResourceType, c_sourceForResourcesAnalytics, "BuyRabbit", ResourceManager.AddMode.UpToLimt, true);

        if(!fromGems)
            ResourceManagerVisual.Singleton.ShowDecreaseEffectWorld(m_rabbitFloor.transform.position, -m_buyPrice, m_buyResourceType);

        int shopPlaceID = m_buyRabbitInShopData.GetRabbitShopPlaceID();
        m_rabbitFloor.AddRabbit(m_buyRabbitInShopData);
        EventManager.Singleton.OnBuyRabbitEvent();
        m_rabbitShopPlaces[shopPlaceID].GenerateNewRabbitInShopPlace(null);
        UIManager.Singleton.CloseRabbitInfoWindow();
        OnCloseClicked();
    }
}
