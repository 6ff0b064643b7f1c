/*
 * Shows the player's active orders as pins, and the details of one selected order with execute and
 * delete buttons. The slot count comes from the player's XP level. AddOrdersUpToLimit asks
 * OrderManager for new orders until the slots are filled or it refuses, and DrawActiveOrders adds
 * a pin for each active order that has none yet. m_currentOrderDetailData is the shared selection:
 * FillDetailsPanel sets it, and DisplayDetails and ClearDetailsPanel deselect the previous pin
 * through it. While the window is open, resource changes refresh the ready states and redraw the
 * details; the listener is removed on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrderWindow : UIWindow, ResourceManager.ResourceManagerListener
{
    [Header("WindowProperties")] public int m_orderMaxSlots = 6;
    public int m_minLevelForFirstOrder = 3;
    public GameObject m_orderItemPrefab;
    public GameObject m_orderPinsContainer;
    /// <summary>
    /// Number of orders allowed at once, set by CalculateSlotsAmount from the XP level.
    /// </summary>
    private int m_orderSlots = 0;

    [Header("Details")]
    public GameObject m_orderDetailsContainer;

    public GameObject m_orderDetailsItemPrefab;
    public Image m_detailsCompanyImage;
    public Text m_detailsAmountReward;
    public Image m_detailsRewardImage;
    public Text m_detailsXpAmountReward;
    public Image m_detailsXpRewardImage;
    private List<GameObject> m_detailsItems = new List<GameObject>();
    /// <summary>
    /// Pins keyed by order name, at most one pin per name; the name is also the key passed to
    /// OrderManager.DeleteOrder.
    /// </summary>
    private Dictionary<string, OrderItemUI> m_orderItems = new Dictionary<string, OrderItemUI>();

    [Header("ExecuteOrder")]
    public Button m_executeButton;

    public Button m_deleteButton;

    public Sprite m_executeActive;
    public Sprite m_executeInactive;

    [Header("ClaimOrder")]
    [SerializeField] private OrderClaimPanel m_claimPanel;

    /// <summary>
    /// The order shown in the details panel, or null when the panel is empty.
    /// </summary>
    private OrderData m_currentOrderDetailData;

    private ReceptionFloor m_reception;
    public void Start()
    {
        CalculateSlotsAmount();
        AddOrdersUpToLimit();
        ResourceManager.Singleton.AddListener(this);
    }

    public void OpenOrdersWindow(ReceptionFloor reception)
    {
        OpenWindow();
        m_reception = reception;
        // Recomputed on every open, so a level reached since Start can raise the slot count before
        // orders are topped up.
        CalculateSlotsAmount();
        AddOrdersUpToLimit();
        DrawActiveOrders();
        ClearDetailsPanel();
        UpdateOrdersReadyState();
        //Select first order if any order
        if (m_orderItems.Count > 0)
        {
            // Selects whichever pin the dictionary enumerates first, then stops.
            foreach (KeyValuePair<string, OrderItemUI> pair in m_orderItems)
            {
                pair.Value.OnShowDetailsBtnClicked();
                break;
            }
        }
    }

    public void OnExecuteButtonClicked()
    {
        // A ready order goes straight to claiming. Otherwise the not-enough-resources window opens
        // with OpenClaimOrderWindow as its callback and the order's products.
        if (m_currentOrderDetailData.IsOrderReady())
        {
            OpenClaimOrderWindow();
        }
        else
        {
            UIManager.Singleton.OpenNotEnoughtresourcesWindow(
                //Listener
                OpenClaimOrderWindow,
                // array of items
                m_currentOrderDetailData.m_orderedProducts.ToArray()
            );
        }
    }

    public void OnDeleteButtonClicked()
    {
        // The name is read first because RemoveOrderItem clears the details panel, which sets
        // m_currentOrderDetailData to null.
        string name = m_currentOrderDetailData.name;
        RemoveOrderItem(name);
        AddOrdersUpToLimit();
        DrawActiveOrders();
    }

    public void RemoveOrderItem(string name)
    {
        OrderItemUI item = null;
        m_orderItems.TryGetValue(name, out item);
        // ClearDetailsPanel runs before the entry is removed, so it can still find the selected
        // pin by name and deselect it.
        item.ExecuteAnimEnded();
        ClearDetailsPanel();
        m_orderItems.Remove(name);
        OrderManager.Singleton.DeleteOrder(name);
    }

    private void UpdateOrdersReadyState()
    {
        foreach (KeyValuePair<string, OrderItemUI> pair in m_orderItems)
        {
            pair.Value.UpdateReadyState();
        }
    }

    /// <summary>
    /// Example: with m_minLevelForFirstOrder 3, level 2 gives 0 slots, level 5 gives 3, and level
    /// 10 gives 8, which is clamped to m_orderMaxSlots 6.
    /// </summary>
    private void CalculateSlotsAmount()
    {
        m_orderSlots =
            Mathf.Clamp(
                XPLevelManager.Singleton.GetCurrentLevel() - m_minLevelForFirstOrder + 1,
                0,
                m_orderMaxSlots
            );
    }

    public void FinishExecuteOrder()
    {
        AddOrdersUpToLimit();
        DrawActiveOrders();
    }

    private void AddOrdersUpToLimit()
    {
        // The loop ends when the slots are full or AddNewOrder returns false, so it cannot spin
        // when no further order can be made.
        while (OrderManager.Singleton.GetActiveOrdersAmount() < m_orderSlots &&
               OrderManager.Singleton.AddNewOrder())
        {
        }
    }

    private void DrawActiveOrders()
    {
        // Pins that already exist are skipped in SpawnOrderItem, so a redraw only adds pins for
        // new orders.
        OrderData[] actives = OrderManager.Singleton.GetActiveOrders();
        foreach (OrderData order in actives)
        {
            SpawnOrderItem(order);
        }
    }

    private void DestroyOrders()
    {
        foreach (KeyValuePair<string, OrderItemUI> orderPin in m_orderItems)
        {
            Destroy(orderPin.Value.gameObject);
        }

        m_orderItems.Clear();
    }

    private void SpawnOrderItem(OrderData data)
    {
        if (!m_orderItems.ContainsKey(data.name))
        {
            GameObject go = Instantiate(m_orderItemPrefab, m_orderPinsContainer.transform);
            // The z coordinate is forced to 0 while x and y are kept.
            go.transform.localPosition = new Vector3
                (go.transform.localPosition.x, go.transform.localPosition.y, 0);
            OrderItemUI item = go.GetComponent<OrderItemUI>();
            m_orderItems.Add(data.name, item);
            if (item != null)
            {
                item.FillWithData(data);
            }
        }
    }

    public void DisplayDetails(OrderData data)
    {
        if (m_currentOrderDetailData != null)
        {
            m_orderItems[m_currentOrderDetailData.name].Deselect();
        }


        m_executeButton.gameObject.SetActive(true);
        m_deleteButton.gameObject.SetActive(true);
        // FillDetailsPanel stores data as the current order, so the Select below targets the newly
        // chosen pin.
        FillDetailsPanel(data, data.m_companyId, true);
        m_orderItems[m_currentOrderDetailData.name].Select();

        m_detailsRewardImage.sprite = ResourceManager.Singleton.GetResourceSprite(data.m_awardType);

        // Old requirement rows are destroyed before the new ones are spawned, so rows never pile
        // up.
        ClearOrderedResourceItems();
        SpawnOrderedResourceItems(data);
    }

    public void ClearDetailsPanel()
    {
        if (m_currentOrderDetailData != null)
        {
            m_orderItems[m_currentOrderDetailData.name].Deselect();
        }

        // OrderCompany.Count stands for "no company" and hides the company portrait.
        FillDetailsPanel(null, OrderManager.OrderCompany.Count, false);
        ClearOrderedResourceItems();
        m_currentOrderDetailData = null;
        m_executeButton.gameObject.SetActive(false);
        m_deleteButton.gameObject.SetActive(false);
    }

    private void FillDetailsPanel(OrderData data, OrderManager.OrderCompany companyId, bool enableRewardImage)
    {
        m_currentOrderDetailData = data;
        if (enableRewardImage)
        {
            m_detailsAmountReward.text = data.m_awardAmount.ToString();
            m_detailsXpAmountReward.text = data.m_awardXpAmount.ToString();
        }
        else
        {
            m_detailsAmountReward.text = string.Empty;
            m_detailsXpAmountReward.text = string.Empty;
        }

        // Any real company value is used as an index into OrderManager's m_companyPortraits.
        m_detailsCompanyImage.enabled = companyId != OrderManager.OrderCompany.Count;
        if (companyId != OrderManager.OrderCompany.Count)
        {
            m_detailsCompanyImage.sprite = OrderManager.Singleton.m_companyPortraits[(int) companyId];
        }

        m_detailsRewardImage.enabled = enableRewardImage;
        m_detailsXpRewardImage.enabled = enableRewardImage;
    }

    private void SpawnOrderedResourceItems(OrderData data)
    {
        // Adds one requirement row per ordered product; each row is kept in m_detailsItems so
        // ClearOrderedResourceItems can destroy it later.
        foreach (OrderData.OrderItem orderItem in data.m_orderedProducts)
        {
            m_detailsItems.Add(
                Instantiate(m_orderDetailsItemPrefab, m_orderDetailsContainer.transform)
            );

            OrderedResourceItem item = m_detailsItems[m_detailsItems.Count - 1].GetComponent<OrderedResourceItem>();
            if (item != null)
            {
                item.FillWithData(orderItem.m_amount, orderItem.m_orderResourceType);
            }
        }
    }

    private void ClearOrderedResourceItems()
    {
        // The list is emptied after, so destroyed entries do not remain in it.
        foreach (GameObject go in m_detailsItems)
        {
            Destroy(go);
        }
        m_detailsItems.Clear();
    }

    public void OpenClaimOrderWindow(bool fromGems = false)
    {
        // The claim panel receives this window and the currently selected order.
        m_claimPanel.OpenWindow(this, m_currentOrderDetailData);
    }


    public void OnRescouceUpdate(ResourceManager.ResourcesTypes type, int change)
    {
        // Only the open window refreshes. The selection is saved before ClearDetailsPanel nulls
        // it, then shown again so the requirement rows reflect the new amounts.
        if (m_windowIsOpened)
        {
            UpdateOrdersReadyState();
            OrderData curOrder = m_currentOrderDetailData;
            ClearDetailsPanel();
            if (curOrder != null)
            {
                DisplayDetails(curOrder);
            }
        }
    }

    private void OnDestroy()
    {
        ResourceManager.Singleton.DestroyListener(this);
    }
}
