/*
 * Runs one slot of the rabbit shop. It owns a RabbitInShopData for its slot ID and fills it by
 * loading, by random generation or with a given rabbit type, then rebuilds the slot's view.
 * Initialize must run first, since every other method uses the data object it creates. Clicks are
 * forwarded to the owning RabbitShop with the slot's current type and data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RabbitShopPlace : MonoBehaviour {

    public bool m_isFirstPlace;
    private const float c_rabbitscaleInShop = 1.15f;
    private RabbitInShopData m_rabDataInShop;
    private RabbitShop m_rabbitShop;
    private RabbitTypes m_rabbitType = RabbitTypes.None;
    private RabbitVisController m_rabbit;
    private float m_timeFromShowRabbit = 0.0f;
    private float m_loadingTime = 0.5f;
    private float c_rabbitoffset = -115f;
    private bool m_rabbitShow = false;
    private int m_rabbitPriceAmount;
    private ResourceManager.ResourcesTypes m_rabbitPriceType;
    private int m_skillLevel;
    private ResourceManager.ResourcesTypes m_rabbitSkillType;
    public RabbitDataManager.RabbitTiers m_rabbitTier;
    public Text m_priceText;
    public Image m_skillResourceImage;
    public Text m_skillLvlText;
    public Text Name;
    public Transform m_placeForRabbit;

    public void Initialize(int floorShopPlaceID, RabbitShop rabbitShop)
    {
        m_rabbitShop = rabbitShop;
        m_rabDataInShop = new RabbitInShopData(floorShopPlaceID); // I don't need to save it because if floor will be destroyed also rabbit will be destroyed.. So take new one after level up!
    }

    public void LoadRabbitShopPlace()
    {
        m_rabbitType = m_rabDataInShop.LoadRabbitInShopData();
        SetUpRabbitShopPlaceView();
    }

    public RabbitTypes GenerateNewRabbitInShopPlace(List<RabbitTypes> excludedTypes = null)
    {
        // The random pick uses this slot's tier and first-place flag, and excludedTypes is passed
        // through unchanged, null by default.
        m_rabbitType = m_rabDataInShop.GenerateNewRabbitInShop(m_rabbitTier, m_isFirstPlace, excludedTypes);
        SetUpRabbitShopPlaceView();
        return m_rabbitType;
    }

    public RabbitTypes GenerateNewRabbitInShopPlace(RabbitTypes rabbitType)
    {
        m_rabbitType = m_rabDataInShop.GenerateNewRabbitInShop(rabbitType);
        SetUpRabbitShopPlaceView();
        return m_rabbitType;
    }

    private void SetUpRabbitShopPlaceView()
    {
        // The previous rabbit visual is destroyed before a new one is spawned, so repeated
        // generation does not stack visuals in the slot.
        if (m_rabbit != null) Destroy(m_rabbit.gameObject);     
        GameObject go = Instantiate(Resources.Load(RabbitDataManager.Singleton.GetRabbitVisualPrefabString(m_rabbitType))as GameObject, m_placeForRabbit);
        // Position and scale are set after parenting, so they are relative to m_placeForRabbit:
        // shifted 115 units left and scaled by 1.15 in x and y.
        go.transform.localPosition = new Vector3(c_rabbitoffset, 0.0f, 0.0f);
        go.transform.localScale = new Vector3(c_rabbitscaleInShop, c_rabbitscaleInShop, 1);
        m_rabbit = go.GetComponent<RabbitVisController>();
        Name.text = m_rabDataInShop.GetRabbitName();
        RabbitData rabbitbaseData = RabbitDataManager.Singleton.GetRabbitData(m_rabDataInShop.GetRabbitType());
        // Only the first skill, index 0, is shown: its resource icon, and its level prefixed with
        // "+".
        m_skillResourceImage.sprite = ResourceManager.Singleton.GetResourceSprite( m_rabDataInShop.GetSkillsController().GetRabbitSkillType(0));
        m_skillLvlText.text = "+" + m_rabDataInShop.GetSkillsController().GetRabbitSkillLevel(0).ToString();
        // The price label shows the base price for the rabbit type from RabbitDataManager.
        m_priceText.text = rabbitbaseData.m_rabbitResourcePrice.ToString();
    }

    public void OnRabbitClicked()
    {
        m_rabbitShop.OnRabbitClicked(m_rabbitType, m_rabDataInShop);
    }
}
