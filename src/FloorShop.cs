/*
 * A shop window that lists every floor type buildable in the chosen holder's building as rows
 * stacked 200 units apart. InitializeSelf builds the rows and shows the ones near the current
 * scroll. Update watches the scroll, hides rows that leave the range and shows rows entering it
 * after a delay. Buying checks coins, or opens the not-enough-resources window with BuyFloor as
 * its callback, then builds at once or delayed and closes. Closing destroys the rows so the next
 * open builds them again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloorShop : UIWindow
{
    public RectTransform m_floorShopContent;
    public FloorShopPlace m_floorShopPlace;

    private TowerManager.BuildingType m_floorShopOfBuildingType;
    private TowerFloorHolder m_boughtFloorHolder;
    private int m_firstFloorSeen;
    private Vector3 m_startingPosition;


    private const float c_floorOffsetY = 0f;
    private const float c_floorOffsetX = 150f;
    private const float c_floorWidth = 100f;
    private const float c_floorHeight = 200f;
    private const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Floor;

    private List<FloorShopPlace> m_floorsInShop = new List<FloorShopPlace>();

    private int m_floorsSeenInShop = 4;
    private int m_buyCoinsPrice;
    private float m_buyUpgradeTime;
    private FloorTypes m_buyFloorType;
    private int m_buyRandomFloorIndex;
    private float c_shopIconsDelay = 0.5f;


    // Use this for initialization
    void Start () {
        // Rows that fit in the window's height: a height of 900 gives floor(4.5) = 4.
        m_floorsSeenInShop = Mathf.FloorToInt(GetComponent<RectTransform>().sizeDelta.y / c_floorHeight);
    }

    private void InitializeShopContent()
    {
        int floorCounter = 0;

        // Floor type values 0 through 16 are checked, and a row is made only for the buildable
        // ones.
        for(int i = 0; i < 17; ++i)
        {
            if(FloorDataManager.Singleton.IsFloorBuildableInBuilding((FloorTypes) i, m_boughtFloorHolder.BuildingType))
            {
                m_floorsInShop.Add(Instantiate<FloorShopPlace>(m_floorShopPlace, m_floorShopContent));
                // Each row sits 200 units below the previous one, at x 150.
                m_floorsInShop[m_floorsInShop.Count - 1].GetComponent<RectTransform>().localPosition = new Vector3(c_floorOffsetX, -(c_floorHeight * floorCounter), 0);
                m_floorsInShop[m_floorsInShop.Count - 1].SetFloorShop(this);
                m_floorsInShop[m_floorsInShop.Count - 1].SetFloorType((FloorTypes) i);
                floorCounter++;
            }
        }

        // The content height covers all rows so scrolling can reach each one.
        m_floorShopContent.sizeDelta = new Vector2(c_floorWidth, (m_floorsInShop.Count * c_floorHeight) );
        // Stored so that closing can return the scroll to where it started.
        m_startingPosition = m_floorShopContent.localPosition;
    }

    private void Update()
    {
        if (m_windowIsActive)
        {
            // The scroll offset becomes a row index: a y of 450 gives floor(2.25) + 1 = 3. Work
            // happens only when that index changes.
            int firstFloorSeen = Mathf.FloorToInt(m_floorShopContent.localPosition.y / c_floorHeight) + 1;
            if (firstFloorSeen != m_firstFloorSeen)
            {
                SeenFloorUpdate(firstFloorSeen, c_shopIconsDelay);
            }
        }
    }

    public void SeenFloorUpdate(int firstFloorSeen, float delay)
    {
        // Hiding must use the old index still in the field, so it runs before the field is
        // updated.
        HideFloorsFromOldUpdate(firstFloorSeen);
        m_firstFloorSeen = firstFloorSeen;
        ShowFloorsInShop(delay);
    }

    public void ShowFloorsInShop(float delay)
    {
        // The range runs from one screen of rows before the first seen row to two screens after
        // it. With first 3 and 4 rows seen that is -1 to 10. Negative indexes are skipped and the
        // loop ends at the last row.
        for (int i = m_firstFloorSeen - m_floorsSeenInShop; i < m_firstFloorSeen + (m_floorsSeenInShop * 2); i++)
        {
            if(i >= m_floorsInShop.Count)
            {
                return;
            }

            if (i >= 0)
            {
                m_floorsInShop[i].ShowFloorWithDelay(delay);
            }
        }
    }

    public void HideFloorsFromOldUpdate(int firstFloorSeen)
    {
        // This walks the old range and hides only the rows that fall outside the new range, so
        // rows in both stay loaded.
        for (int i = m_firstFloorSeen - m_floorsSeenInShop; i < m_firstFloorSeen + (m_floorsSeenInShop * 2); i++)
        {
            if (i >= m_floorsInShop.Count)
            {
                break;
            }

            if (i >= 0)
            {
                if (i < firstFloorSeen - m_floorsSeenInShop || i >= firstFloorSeen + (m_floorsSeenInShop * 2))
                {
                    m_floorsInShop[i].HideFloor();
                }
            }
        }
    }


    public void InitializeSelf(TowerFloorHolder floorHolder)
    {
        m_boughtFloorHolder = floorHolder;
        m_floorShopOfBuildingType = m_boughtFloorHolder.BuildingType;
        // Read before the rows are built, from the content's current scroll position.
        int firstFloorSeen = Mathf.FloorToInt(m_floorShopContent.localPosition.y / c_floorHeight) + 1;
        InitializeShopContent();
        // With zero delay, the first visible rows load on the next Update instead of waiting for
        // the scroll delay.
        SeenFloorUpdate(firstFloorSeen, 0f);
    }

    public override void OnCloseClicked()
    {
        base.OnCloseClicked();
        // After the base close, every row is destroyed and the list cleared, so a reopen does not
        // add to old rows.
        for(int i = 0; i < m_floorsInShop.Count; i++)
        {          
            Destroy(m_floorsInShop[i].gameObject);
        }
        m_floorsInShop.Clear();
        m_floorShopContent.localPosition = m_startingPosition;
    }
        
    public void OnBuyFloorClicked(int coinsPriceAmount, FloorTypes floorType, float upgradeTime)
    {
        m_buyCoinsPrice = coinsPriceAmount;
        m_buyUpgradeTime = upgradeTime;
        m_buyFloorType = floorType;      
        // With enough coins the buy goes ahead at once. Otherwise BuyFloor is handed to the window
        // as the action to run later.
        if (coinsPriceAmount <= ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Coins))
        {
            BuyFloor();
        }
        else
        {
            UIManager.Singleton.OpenNotEnoughtresourcesWindow(BuyFloor, coinsPriceAmount, ResourceManager.ResourcesTypes.Coins);
            Debug.Log("Not enought money");
        }
    }


    private void BuyFloor(bool fromGems = false)
    {
        // The price is taken off by adding its negative.
        ResourceManager.Singleton.AddResource(-m_buyCoinsPrice, ResourceManager.ResourcesTypes.Coins, ResourceSourceCategory.Floor, ResourceSourceCategory.Floor.ToString(), ResourceManager.AddMode.UpToLimt, true);
        // An upgrade time of zero or less builds at once. Any other value uses the delayed build.
        if(m_buyUpgradeTime <= 0)
        {
            m_boughtFloorHolder.BuildFloor(m_buyFloorType);
        }
        else
        {
            m_boughtFloorHolder.DelayedBuildFloor(m_buyFloorType);
        }
        OnCloseClicked();
    }
}
