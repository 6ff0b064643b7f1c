/*
 * Holds one order (company, reward, tower-level and task-count constraints, products) and stores
 * it through GameSaveManager as one string under a key the caller chooses. Serialize writes seven
 * '!'-separated integers, then ';', then type!amount pairs; Deserialize reads that layout back by
 * position, so the two field orders must stay in step. IsOrderReady checks each product against
 * ResourceManager's current stock.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OrderData
{
    #region OrderItem
    [Serializable]
    public struct OrderItem
    {
        public ResourceManager.ResourcesTypes m_orderResourceType;
        public int m_amount;

        public OrderItem(int amount, ResourceManager.ResourcesTypes type)
        {
            m_amount = amount;
            m_orderResourceType = type;
        }
    }
    #endregion

    public OrderManager.OrderCompany m_companyId;
    public string name = string.Empty;

    [Header("Award")]
    public int m_awardXpAmount = 61;
    [Space]
    public ResourceManager.ResourcesTypes m_awardType = ResourceManager.ResourcesTypes.Coins;
    public int m_awardAmount = 5;

    [Header("Choose Constrains")]
    public int m_minTowerLevel = 1;
    public int m_minTaskCompleted;
    public int m_maxTaskCompleted;

    [Header("Products")]
    public List<OrderItem> m_orderedProducts = new List<OrderItem>();

    /// <summary>
    /// Example: "2!61!0!5!1!0!3;4!10!7!2" gives company 2, XP 61, award type 0, award 5, minimum
    /// tower level 1, tasks 0 to 3, and products (4, 10) and (7, 2). Enums are read from their
    /// integer values. The products are appended to whatever m_orderedProducts already holds.
    /// </summary>
    public void Deserialize(string stringSaver)
    {
        string totalDeserialized = GameSaveManager.Singleton.GetString(stringSaver, string.Empty);
        var parts = totalDeserialized.Split(new char[] { ';' });
        string awardPart = parts[0];
        string productsPart = parts[1];

        var awardParts = awardPart.Split(new char[] { '!' });
        m_companyId = (OrderManager.OrderCompany)int.Parse(awardParts[0]);
        m_awardXpAmount = int.Parse(awardParts[1]);
        m_awardType = (ResourceManager.ResourcesTypes)int.Parse(awardParts[2]);
        m_awardAmount = int.Parse(awardParts[3]);
        m_minTowerLevel = int.Parse(awardParts[4]);
        m_minTaskCompleted = int.Parse(awardParts[5]);
        m_maxTaskCompleted = int.Parse(awardParts[6]);

        var products = productsPart.Split(new char[] { '!' });
        // The product part is read in pairs: type at i, amount at i + 1.
        for (int i = 0; i < products.Length; i += 2)
        {
            m_orderedProducts.Add(new OrderItem() { m_orderResourceType = (ResourceManager.ResourcesTypes)int.Parse(products[i]), m_amount = int.Parse(products[i + 1]) });
        }
    }
    public void Serialize(string saveStringSaver)
    {
        // Enums are written as integers so Deserialize can cast them back; the format string holds
        // seven placeholders separated by '!'.
        string awardPart = string.Format(GetSerializedStringFormat(7), (int)m_companyId, m_awardXpAmount, (int)m_awardType, m_awardAmount, m_minTowerLevel, m_minTaskCompleted, m_maxTaskCompleted);
        string productsPart = SerializeOrderedProducts();
        // ';' splits the award part from the products, which is where Deserialize cuts the string.
        awardPart = string.Format("{0};{1}", awardPart, productsPart);

        GameSaveManager.Singleton.SetString(saveStringSaver, awardPart);
        GameSaveManager.Singleton.Resave();
    }

    private string SerializeOrderedProducts()
    {
        string result = string.Empty;

        foreach (var orderItem in m_orderedProducts)
        {
            // Each item becomes "type!amount" plus a separator, and the trailing '!' is trimmed,
            // so two items give "4!10!7!2" and an empty list gives an empty string.
            result += string.Format(GetSerializedStringFormat(2), (int)orderItem.m_orderResourceType, orderItem.m_amount) + "!";
        }
        result = result.TrimEnd(new char[] { '!' });

        return result;
    }

    /// <summary>
    /// Builds a format string with paramsAmount placeholders, for example 3 gives "{0}!{1}!{2}"
    /// once the last '!' is trimmed.
    /// </summary>
    private string GetSerializedStringFormat(int paramsAmount)
    {
        string result = string.Empty;
        for (int i = 0; i < paramsAmount; i++)
        {
            result += "{" + i + "}!";
        }
        result = result.TrimEnd(new char[] { '!' });
        return result;
    }

    /// <summary>
    /// Returns true for an empty product list. Otherwise it stops at the first product whose stock
    /// is below the ordered amount.
    /// </summary>
    public bool IsOrderReady()
    {
        bool canDeliver = true;
        foreach (var product in m_orderedProducts)
        {
            canDeliver = ResourceManager.Singleton.GetResourceAmount(product.m_orderResourceType) >= product.m_amount;
            if (!canDeliver) // emergency break
                break;
        }

        return canDeliver;
    }
}
