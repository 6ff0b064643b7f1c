/*
 * Keeps the active orders keyed by a generated name, saves them through GameSaveManager, and
 * generates and executes orders. The singleton is created lazily from the "OrderManager" resource
 * prefab and loads saved orders at that moment. AddNewOrder, DeleteOrder and ExecuteOrderNoRewards
 * change the dictionary in one pattern. They delete the saved keys for the current contents,
 * change the dictionary, then write the contents back under fresh indices from 0. Generation picks
 * a company, an effort budget, products that fit the budget, and rewards from the effort actually
 * used. Listeners are told after each add and each execution.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OrderManager : MonoBehaviour
{
    /// <summary>
    /// The values index m_companyPortraits. Count is the exclusive upper bound for the random
    /// company pick.
    /// </summary>
    public enum OrderCompany
    {
        Portrait0 = 0,
        Portrait1 = 1,
        Portrait2 = 2,
        Portrait3 = 3,
        Portrait4 = 4,
        Portrait5 = 5,
        Count = 6
    }

    public interface OrderListner
    {
        void OnNewOrderGenerated();
        void OnOrderCompleted();
    }

    /// <summary>
    /// Both ends are inclusive, because the random pick adds 1 to effortMax.
    /// </summary>
    [System.Serializable]
    public struct OrderEffortForCompanyLevel
    {
        public int effortMin;
        public int effortMax;
    }

    const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Order;

    public Sprite[] m_companyPortraits;

    private static OrderManager m_singleton;

    /// <summary>
    /// Each key equals the order's name. The order's contents are saved under "orders_" plus that
    /// key.
    /// </summary>
    private Dictionary<string, OrderData> m_activeOrders;

    // Save strings:
    private const string c_executedOrdersSaveString = "orders_executed";
    /// <summary>
    /// Stores how many index keys (order_0, order_1, …) exist, each holding one active order's
    /// name.
    /// </summary>
    private const string c_activeOrdersAmount = "orders_active_amount";
    private const string c_orderKeyFormat = "order_{0}"; // index
    //---
    public OrderEffortForCompanyLevel[] m_orderEffortsPerCompanyLevel;
    //tutorial stuff:
    private bool m_tutorialOrderJustFinished = false;
    /// <summary>
    /// The effort budget for the first order generated while the mom tutorial is running.
    /// </summary>
    public int m_tutorialOrderEffort = 4;
    /// <summary>
    /// Listeners are notified in registration order.
    /// </summary>
    private List<OrderListner> m_orderListners = new List<OrderListner>(10);

    public static OrderManager Singleton
    {
        get {
            // The first access builds the prefab instance and loads its orders. Later accesses
            // reuse that instance.
            if (m_singleton == null)
            {
                GameObject instance = (GameObject) Instantiate(Resources.Load("OrderManager"));
                m_singleton = instance.GetComponent<OrderManager>();

                m_singleton.LoadActiveOrdersFromGameSave();
            }
            return m_singleton;
        }
    }

    private void LoadActiveOrdersFromGameSave()
    {
        m_activeOrders = new Dictionary<string, OrderData>();
        int activeOrdersNum = GameSaveManager.Singleton.GetInt(OrderManager.c_activeOrdersAmount, 0);
        
        for(int i = 0; i < activeOrdersNum; i++)
        {
            string activeOrderName = GameSaveManager.Singleton.GetString(String.Format(c_orderKeyFormat, i), string.Empty);
            // An index whose key is missing or empty is skipped, so fewer orders can load than the
            // saved count.
            if(activeOrderName != string.Empty)
            {
                OrderData order = new OrderData();
                // Uses the same "orders_" plus name key that SaveActiveOrders writes.
                order.Deserialize("orders_" + activeOrderName);

                order.name = activeOrderName;

                m_activeOrders.Add(activeOrderName, order);
            }
        }
    }

    public OrderData[] GetActiveOrders()
    {
        // The array is new, but the OrderData objects inside it are the same ones held in the
        // dictionary.
        OrderData[] orders = new OrderData[m_activeOrders.Count];
        m_activeOrders.Values.CopyTo(orders, 0);
        return orders;
    }

    /// <summary>
    /// Sums amounts across every line of every active order. Example: two orders asking for 2 and 3
    /// of one resource give 5.
    /// </summary>
    public int GetTotalOrderedAmount(ResourceManager.ResourcesTypes resource)
    {
        int totalAmount = 0;
        foreach (OrderData order in m_activeOrders.Values)
        {
            for (int i = 0; i < order.m_orderedProducts.Count; i++)
            {
                if (order.m_orderedProducts[i].m_orderResourceType == resource)
                {
                    totalAmount += order.m_orderedProducts[i].m_amount;
                }
            }
        }

        return totalAmount;
    }

    public int GetActiveOrdersAmount()
    {
        return m_activeOrders.Count;
    }

    /// <summary>
    /// Delete order without execution.
    /// </summary>
    /// <param name="orderName"></param>
    public void DeleteOrder(string orderName)
    {
        OrderData orderData = null;
        m_activeOrders.TryGetValue(orderName, out orderData);

        // An unknown name leaves both the dictionary and the save untouched.
        if (orderData != null)
        {
            // The delete must run before Remove. DeleteActiveOrdersFromSave walks the current
            // dictionary to find which index and content keys exist, so removing first would leave
            // the removed order's keys in the save.
            DeleteActiveOrdersFromSave();
            m_activeOrders.Remove(orderName);
            SaveActiveOrders();
        }
    }

    /// <summary>
    /// Executing order will remove resources ordererd from storage.
    /// </summary>
    /// <param name="orderName"></param>
    public OrderData ExecuteOrderNoRewards(string orderName)
    {
        OrderData orderData = null;
        m_activeOrders.TryGetValue(orderName, out orderData);

        if (orderData != null)
        {
            foreach (OrderData.OrderItem item in orderData.m_orderedProducts)
            {
                // Each ordered amount is subtracted from the player's stock using UpToLimt mode.
                ResourceManager.Singleton.AddResource(-1 * item.m_amount, item.m_orderResourceType, ResourceSourceCategory.Order, "OrderCost", ResourceManager.AddMode.UpToLimt);
            }

            DeleteActiveOrdersFromSave();
            m_activeOrders.Remove(orderName);
            SaveActiveOrders();

            // The executed-orders counter lives only in the save.
            IncreaseExecutedOrdersNum();

            // Listeners are called after the order is gone and the save is rewritten.
            for (int i = 0; i < m_orderListners.Count; i++)
            {
                m_orderListners[i].OnOrderCompleted();
            }

            return orderData;
        }
        else
        {
            // Nothing changes, and the caller receives null.
            Debug.Log("There is no order with name: " + orderName);
        }
        return null;
    }

    public bool AddNewOrder()
    {
        KeyValuePair<string, OrderData> orderToAdd = GenerateNewOrder();

        DeleteActiveOrdersFromSave();
        // Dictionary.Add throws on a duplicate key. Uniqueness rests on the saved counter in
        // GetUniqueID.
        m_activeOrders.Add(orderToAdd.Key, orderToAdd.Value);
        SaveActiveOrders();


        for (int i = 0; i < m_orderListners.Count; i++)
        {
            m_orderListners[i].OnNewOrderGenerated();
        }

        return true;
    }

    private KeyValuePair<string, OrderData> GenerateNewOrder()
    {
        OrderData gerneratedOrder = new OrderData();
        gerneratedOrder.m_orderedProducts = new List<OrderData.OrderItem>();
        // The integer Random.Range excludes its maximum, so the company is 0 to 5.
        gerneratedOrder.m_companyId = (OrderManager.OrderCompany) UnityEngine.Random.Range(0, (int)OrderCompany.Count);

        int wantedEffort = GenerateOrderEffortForNewOrder();

        int totalOrderEffort = 0;
        // The product step can fall short of wantedEffort, so rewards use the effort actually
        // spent.
        GenerateProductsForNewOrder(wantedEffort, gerneratedOrder, out totalOrderEffort);
        GenerateRewardsForNewOrder(gerneratedOrder, totalOrderEffort);

        string uniqueID = GetUniqueID();
        gerneratedOrder.name = uniqueID;

        return new KeyValuePair<string, OrderData>(uniqueID, gerneratedOrder);
    }

    /// <summary>
    /// Splits the effort into a coin part and an XP part. Example, effort 10: both parts start at
    /// 3, leaving 4. A random 0.6 moves floor(2.4) = 2 to coins, leaving 2, and XP gains 2/3 = 0.
    /// The result is 5 × 5 = 25 coins and 3 XP. Effort 1 still gives 1 and 1, so 5 coins and 1 XP.
    /// </summary>
    private void GenerateRewardsForNewOrder(OrderData order, int orderEffort)
    {
        int remaningRewardPoints = orderEffort;

        int coinsPart = Mathf.Max(1,remaningRewardPoints / 3);
        int xpPart = Mathf.Max(1,remaningRewardPoints / 3);

        remaningRewardPoints -= (coinsPart + xpPart);
        if(remaningRewardPoints > 0)
        {
            // The float Random.Range includes 1.0, which hands all leftover points to coins.
            float rand = UnityEngine.Random.Range(0.0f, 1.0f);
            int randPart = Mathf.FloorToInt(remaningRewardPoints * rand);

            remaningRewardPoints -= randPart;
            coinsPart += randPart;

            if(remaningRewardPoints > 0)
            {
                // Only a third of what remains goes to XP. The rest is dropped.
                xpPart += remaningRewardPoints / 3;
            }
        }

        order.m_awardType = ResourceManager.ResourcesTypes.Coins;
        order.m_awardAmount = coinsPart * 5;
        order.m_awardXpAmount = xpPart;
    }

    private int GenerateOrderEffortForNewOrder()
    {
        // The flag is set only here and is private, so only the first order generated during the
        // tutorial gets the fixed effort.
        if(MomTutorialManager.Singleton.IsTutorialInProgress)
        {
            if (!m_tutorialOrderJustFinished)
            {
                m_tutorialOrderJustFinished = true;
                return m_tutorialOrderEffort;
            }
        }

        int companyLevel = XPLevelManager.Singleton.GetCurrentLevel();
        // The current level indexes the table directly. Levels past its end use the last entry;
        // with 5 entries, level 7 uses entry 4. The table must not be empty.
        OrderEffortForCompanyLevel effortRange = m_orderEffortsPerCompanyLevel[m_orderEffortsPerCompanyLevel.Length - 1];

        if(companyLevel < m_orderEffortsPerCompanyLevel.Length)
        {
            effortRange = m_orderEffortsPerCompanyLevel[companyLevel];
        }

        // Example: a range of 3 to 5 yields 3, 4 or 5.
        int effort = UnityEngine.Random.Range(effortRange.effortMin, effortRange.effortMax + 1);

        return effort;
    }

    private void GenerateProductsForNewOrder(int wantedEffort, OrderData order, out int totalOrderEffort)
    {
        int remaningEffort = wantedEffort;
        // Candidates are the resources the XP level makes available.
        List<ResourceManager.Resource> canBeUsedInOrders = ResourceManager.Singleton.GetResourceDescriptions(XPLevelManager.Singleton.GetAvailableResources());

        // Remove resurces not available for ordering:
        for (int i = 0; i < canBeUsedInOrders.Count; i++)
        {
            // Keeps only resources whose storage type is Office. The i-- re-checks the element
            // that shifted into slot i.
            if (canBeUsedInOrders[i].m_magazineType != ResourceManager.StorageTypes.Office)
            {
                canBeUsedInOrders.RemoveAt(i);
                i--;
            }
        }

        // Picks between 1 and 3 distinct resource types.
        int ResourcesAmount = UnityEngine.Random.Range(1,4);
        List<ResourceManager.Resource> MinimumOrderResourcePool = new List<ResourceManager.Resource>(ResourcesAmount);
        for (int i = 0; i < ResourcesAmount; i++)
        {
            // Remove resurces with effort higher that order wants:
            for (int j = 0; j < canBeUsedInOrders.Count; j++)
            {
                // Runs again each round because the budget shrinks after every pick.
                if (canBeUsedInOrders[j].m_orderEffort > remaningEffort)
                {
                    canBeUsedInOrders.RemoveAt(j);
                    j--;
                }
            }

            if (canBeUsedInOrders.Count == 0)
            {
                break;
            }
            else
            { 
                // Each chosen type starts at amount 1. Removing it from the candidates keeps the
                // types distinct.
                OrderData.OrderItem orderItem;
                orderItem.m_amount = 1;
                int orderTypeIndex = UnityEngine.Random.Range(0, canBeUsedInOrders.Count);
                orderItem.m_orderResourceType = canBeUsedInOrders[orderTypeIndex].m_type;

                order.m_orderedProducts.Add(orderItem);
                MinimumOrderResourcePool.Add(canBeUsedInOrders[orderTypeIndex]);

                remaningEffort -= canBeUsedInOrders[orderTypeIndex].m_orderEffort;

                canBeUsedInOrders.RemoveAt(orderTypeIndex);
            }
        }

        //Add random resource from pool of selected resources
        while(remaningEffort > 0)
        {
            // The pool holds the chosen types. Types costing more than the remaining budget are
            // dropped.
            for(int j = 0; j < MinimumOrderResourcePool.Count; j++)
            {
                if (MinimumOrderResourcePool[j].m_orderEffort > remaningEffort)
                {
                    MinimumOrderResourcePool.RemoveAt(j);
                    j--;
                }
            }

            if (MinimumOrderResourcePool.Count == 0)
            {
                break;
            }

            int orderTypeIndex = UnityEngine.Random.Range(0, MinimumOrderResourcePool.Count);

            //add new amount to existing ordered resource:
            for (int j = 0; j < order.m_orderedProducts.Count; j++)
            {
                // Every pool type was added to the products together with its pool entry, so a
                // match is found. OrderItem is copied out, changed and written back.
                if (order.m_orderedProducts[j].m_orderResourceType == MinimumOrderResourcePool[orderTypeIndex].m_type)
                {
                    OrderData.OrderItem orderItem = order.m_orderedProducts[j];
                    orderItem.m_amount++;
                    order.m_orderedProducts[j] = orderItem;
                    break;
                }
            }

            // The loop stops at a budget of 0 or when no pool type fits.
            remaningEffort -= MinimumOrderResourcePool[orderTypeIndex].m_orderEffort;
        }

        // Example: wanted 10 and picks of effort 4 and 3 leave 3. Adding another 3-effort unit
        // reaches 0, for a total of 10. If 2 remained and every type cost more, the total would be
        // 8.
        totalOrderEffort = wantedEffort - remaningEffort;
    }

    /// <summary>
    /// Deletes index keys 0 to n-1 and each order's content key for the current contents, then
    /// forces a save.
    /// </summary>
    private void DeleteActiveOrdersFromSave()
    {
        int orderIndex = 0;
        foreach (var item in m_activeOrders)
        {
            // Delete reference:
            string refKeyToDelete = String.Format(OrderManager.c_orderKeyFormat, orderIndex);
            GameSaveManager.Singleton.DeleteKey(refKeyToDelete);

            //delete order content
            GameSaveManager.Singleton.DeleteKey("orders_" + item.Key);

            orderIndex++;
        }
        GameSaveManager.Singleton.Resave();
    }

    /// <summary>
    /// Writes index keys 0 to n-1, each order's contents and the count, then forces a save.
    /// </summary>
    private void SaveActiveOrders()
    {
        int orderIndex = 0;
        foreach (var item in m_activeOrders)
        {
            //Save active orders array:
            string keyForOrderRef = String.Format(OrderManager.c_orderKeyFormat, orderIndex);
            GameSaveManager.Singleton.SetString(keyForOrderRef, item.Key);

            //Save specific order:
            m_activeOrders[item.Key].Serialize(String.Format("orders_{0}", item.Key));

            orderIndex++;
        }

        GameSaveManager.Singleton.SetInt(c_activeOrdersAmount, m_activeOrders.Count);
        GameSaveManager.Singleton.Resave();
    }

    private void IncreaseExecutedOrdersNum()
    {
        int currentExecutedOrders = GetExecutedOrdersAmount();
        GameSaveManager.Singleton.SetInt(c_executedOrdersSaveString, currentExecutedOrders + 1);
    }

    public int GetExecutedOrdersAmount()
    {
        return GameSaveManager.Singleton.GetInt(c_executedOrdersSaveString, 0);
    }

    private string GetUniqueID()
    {
        String uniquePartSaveString = "orders_last_id";
        // The first ID is "genKey0". The counter is saved, so IDs keep rising across sessions.
        int lastID = GameSaveManager.Singleton.GetInt(uniquePartSaveString, -1);
        int newID = lastID + 1;
        GameSaveManager.Singleton.SetInt(uniquePartSaveString, newID);

        return "genKey" + newID.ToString();
    }

    public bool IsAnyActiveOrderReady()
    {
        // Stops at the first ready order. With no orders the result is false.
        bool isAnyReady = false;
        foreach(KeyValuePair<string,OrderData> order in m_activeOrders)
        {
            isAnyReady = order.Value.IsOrderReady();
            if (isAnyReady)
            {
                break;
            }
        }

        return isAnyReady;
    }

    public void AddOrderListner(OrderListner listner)
    {
        // The Contains check means a listener registered twice is still notified once per event.
        if (!m_orderListners.Contains(listner))
            m_orderListners.Add(listner);
    }

    public void RemoveOrderListner(OrderListner listner)
    {
        m_orderListners.Remove(listner);
    }
}
