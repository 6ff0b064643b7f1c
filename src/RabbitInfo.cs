/*
 * A UI window that shows one rabbit's model, tier background, production input, skills, cooldown
 * and prices. It is filled by one of three entry points: FloorInitialize for a rabbit already
 * owned, LevelUpInitialize for one that just levelled up, and ShopInitialize for a rabbit on offer
 * in RabbitShop. Each goes through SetUpRabbitInfoUI, which rebuilds the model and the shared
 * fields. Only the shop entry point shows the two buy buttons, which hand the purchase back to the
 * shop that opened the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RabbitInfo : UIWindow
{
    private RabbitShop m_rabShop = null;
    private RabbitInShopData m_rabInShopData = null;
    private Transform m_rabbit = null;
    private RabbitTypes m_rabbitType;

    [SerializeField] private Image m_infoBackground; 
    [SerializeField] private Sprite m_basicTierBackground;
    [SerializeField] private Sprite m_premiumTierBackground;

    public Transform m_rabbitPlace;
    public Image m_rabbitInputIcon;
    public Text m_rabbitInputAmount, m_cooldownAmount;
    public Image[] m_skillIcons;
    public Text[] m_skillAmounts;
    public Animator[] m_skillAnims;
    public Text m_rabbitLevelTxt;
    public Image m_rabbitLevelImage;
    public Animator m_rabbitLevelAnim;
    public Text m_rabbitNameTxt;

    public Text m_priceAmount;
    public Image m_priceIcon;
    public Button m_buyButton;

    public Text m_buyButtonInfo;
    public Text m_pricePremiumAmount;
    public Image m_pricePremiumIcon;
    public Button m_buyPremiumButton;
    private const float c_rabbitInInfoScale = 1.8f;
    public GameObject m_levelUpParticle;
    public Image m_levelUpHeader;
    public Animator m_showAnimator;
    /// <summary>
    /// Gem prices for the premium buy button; SetUpRabbitInfoUI picks one by the rabbit's tier and
    /// stores it in m_rabbitGemCost.
    /// </summary>
    private const int c_basicRabbitGemCost = 5;
    private const int c_premiumRabbitGemCost = 15;
    private int m_rabbitGemCost = c_basicRabbitGemCost;

    public float m_numberChangeTime = 0.7f;
    public void FloorInitialize(RabbitTypes rabbitType, RabbitController rabbitController)
    {
        m_showAnimator.SetTrigger("show");
        m_levelUpHeader.enabled = false;
        m_rabbitType = rabbitType;
        m_rabbitNameTxt.text = rabbitController.GetRabbitName();
        var rabData = RabbitDataManager.Singleton.GetRabbitData(rabbitType);


        var skills = rabbitController.GetSkillsController();

        SetUpRabbitInfoUI(rabbitType, rabData, skills, rabbitController.GetRabbitCooldown());
        m_rabbitLevelTxt.text = rabbitController.GetSkillsController().GetRabbitLevel().ToString();
        m_rabbitLevelImage.fillAmount = rabbitController.GetSkillsController().GetRabbitLevelProgress();

        m_buyButton.gameObject.SetActive(false);
        m_buyPremiumButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the rabbit as it was before levelling, then animates the change. Skill texts start
    /// from skillsValuesBeforeChange, which needs one value per skill, and the level text starts at
    /// the new level minus one.
    /// </summary>
    public void LevelUpInitialize(RabbitController rabbitController, int[] skillsValuesBeforeChange)
    {
        // The window is activated before any coroutine starts, since Unity does not run coroutines
        // on an inactive object.
        gameObject.SetActive(true);
        m_showAnimator.SetTrigger("show");
        m_levelUpHeader.enabled = true;
        m_rabbitType = rabbitController.GetRabbitType();
        m_rabbitNameTxt.text = rabbitController.GetRabbitName();
        var rabData = RabbitDataManager.Singleton.GetRabbitData(m_rabbitType);

        var sb = new List<RabbitSkillsController.RabbitSkill>();
        for (int i = 0; i < rabbitController.GetSkillsController().RabbitSkillsCount; i++)
        {
            sb.Add((new RabbitSkillsController.RabbitSkill(skillsValuesBeforeChange[i], rabbitController.GetSkillsController().GetRabbitSkillType(i))));
        }

        SetUpRabbitInfoUI(m_rabbitType, rabData, sb, rabbitController.GetRabbitCooldown());

        m_buyButton.gameObject.SetActive(false);
        m_buyPremiumButton.gameObject.SetActive(false);

        m_rabbitLevelTxt.text = (rabbitController.GetSkillsController().GetRabbitLevel() - 1).ToString();
        m_rabbitLevelImage.fillAmount = rabbitController.GetSkillsController().GetRabbitLevelProgress();

        // Only skills whose current level is above the earlier value get the Upgrade animation
        // and, after m_numberChangeTime (0.7 s by default), their new number.
        for (int i = 0; i < sb.Count; i++)
        {
            if (rabbitController.GetSkillsController().GetRabbitSkillLevel(i) - sb[i].m_skillLevel > 0)
            {
                m_skillAnims[i].SetTrigger("Upgrade");
                StartCoroutine(ChangeTextValueAfterTime(m_skillAmounts[i], rabbitController.GetSkillsController().GetRabbitSkillLevel(i).ToString(), m_numberChangeTime));
            }
        }
        LevelUpVisualization(rabbitController.GetSkillsController().GetRabbitLevel());

        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitLevelUp);
    }

    private void LevelUpVisualization(int newLevel)
    {
        m_rabbitLevelAnim.SetTrigger("Upgrade");
        StartCoroutine(ChangeTextValueAfterTime(m_rabbitLevelTxt, newLevel.ToString(), m_numberChangeTime));
    }

    private System.Collections.IEnumerator ChangeTextValueAfterTime(Text text, string newString, float time)
    {
        yield return new WaitForSeconds(time);
        text.text = newString;
    }

    public void ShopInitialize(RabbitTypes rabbitType, RabbitInShopData rabInShopData, RabbitShop rabshop, bool tutorial = false)
    {
        m_showAnimator.SetTrigger("show");
        m_levelUpHeader.enabled = false;

        m_rabbitType = rabbitType;
        m_rabShop = rabshop;
        m_rabInShopData = rabInShopData;

        // In the tutorial the purchase goes through at once at the rabbit's resource price and the
        // window closes, so none of the fields below are filled.
        if (tutorial)
        {
            OnBuyRabbitClicked();
            return;
        }

        m_rabbitLevelTxt.text = "1";
        m_rabbitLevelImage.fillAmount = 0f;
        m_rabbitNameTxt.text = rabInShopData.GetRabbitName();
        var rabData = RabbitDataManager.Singleton.GetRabbitData(rabbitType);
        var skills = rabInShopData.GetSkillsController();

        SetUpRabbitInfoUI(rabbitType, rabData, skills, rabInShopData.GetRabbitCooldown());

        m_buyButton.gameObject.SetActive(true);
        m_buyPremiumButton.gameObject.SetActive(true);

        // The gold button is disabled with a red note when the balance of the price resource is
        // short. The premium button stays enabled, and RabbitShop checks the gem balance when it
        // is pressed.
        if (rabData.m_rabbitResourcePrice > ResourceManager.Singleton.GetResourceAmount(rabData.m_rabbitResourcePriceType))
        {
            m_buyButton.interactable = false;
            m_buyButtonInfo.text = LocalizationSystem.m_Singleton.GetLocalizedString("not enough gold");
            m_buyButtonInfo.color = Color.red;
        }
        else
        {
            m_buyButton.interactable = true;
            m_buyButtonInfo.text = LocalizationSystem.m_Singleton.GetLocalizedString("get with gold");
            m_buyButtonInfo.color = Color.white;
        }

        // Read after SetUpRabbitInfoUI has set m_rabbitGemCost from the tier, so a premium rabbit
        // shows 15 and any other 5.
        m_pricePremiumAmount.text = (m_rabbitGemCost).ToString();
    }

    /// <summary>
    /// Wraps a plain skill list in a RabbitSkillsController so that both overloads fill the UI the
    /// same way.
    /// </summary>
    private void SetUpRabbitInfoUI(RabbitTypes rabbitType, RabbitData rabData, List<RabbitSkillsController.RabbitSkill> rabbitSkills, int rabbitCooldown)
    {
        SetUpRabbitInfoUI(rabbitType, rabData, new RabbitSkillsController(rabbitSkills), rabbitCooldown);
    }

    private void SetUpRabbitInfoUI(RabbitTypes rabbitType, RabbitData rabData, RabbitSkillsController rabbitSkillsController, int rabbitCooldown)
    {
        // The model from an earlier opening is destroyed before a new one is loaded from
        // Resources, so models do not pile up under m_rabbitPlace across openings.
        if (m_rabbit)
            Destroy(m_rabbit.gameObject);
        var obj = Instantiate(Resources.Load(RabbitDataManager.Singleton.GetRabbitVisualPrefabString(rabbitType)) as GameObject, m_rabbitPlace);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(c_rabbitInInfoScale, c_rabbitInInfoScale, c_rabbitInInfoScale);
        m_rabbit = obj.transform;

        if (rabData.m_rabbitTier == RabbitDataManager.RabbitTiers.Premium)
        {
            m_infoBackground.sprite = m_premiumTierBackground;
            m_rabbitGemCost = c_premiumRabbitGemCost;
        }
        else
        {
            m_infoBackground.sprite = m_basicTierBackground;
            m_rabbitGemCost = c_basicRabbitGemCost;
        }

        m_rabbitInputIcon.sprite = ResourceManager.Singleton.GetResourceSprite(rabData.m_productionInputType);
        m_rabbitInputAmount.text = rabData.m_productionInput.ToString();

        // The icon and text arrays, and the level-up animator array, are indexed by skill
        // position, so each needs at least RabbitSkillsCount entries.
        for (int i = 0; i < rabbitSkillsController.RabbitSkillsCount; i++)
        {
            m_skillIcons[i].sprite = ResourceManager.Singleton.GetResourceSprite(rabbitSkillsController.GetRabbitSkillType(i));
            m_skillAmounts[i].text = rabbitSkillsController.GetRabbitSkillLevel(i).ToString();
        }

        // Over 90 minutes the cooldown is shown in whole hours by integer division, so 150 gives
        // 2h; 90 and below stay in minutes, as 90m.
        if (rabbitCooldown > 90)
            m_cooldownAmount.text = Mathf.FloorToInt((rabbitCooldown / 60)).ToString() + "h";
        else
            m_cooldownAmount.text = rabbitCooldown.ToString() + "m";

        m_priceAmount.text = rabData.m_rabbitResourcePrice.ToString();
        m_priceIcon.sprite = ResourceManager.Singleton.GetResourceSprite(rabData.m_rabbitResourcePriceType);
    }

    /// <summary>
    /// Forwards the purchase at the rabbit's resource price only when the window was opened from
    /// the shop, then closes the window whether or not the purchase went through.
    /// </summary>
    public void OnBuyRabbitClicked()
    {
        var rabData = RabbitDataManager.Singleton.GetRabbitData(m_rabbitType);
        if (m_rabShop != null && m_rabInShopData != null)
            m_rabShop.OnBuyRabbitClicked(m_rabInShopData, rabData.m_rabbitResourcePriceType, rabData.m_rabbitResourcePrice, m_rabbitPlace.transform.position);
        OnCloseClicked();
    }

    /// <summary>
    /// Forwards the purchase at the tier gem price but leaves the window open; on success
    /// RabbitShop closes it through UIManager.
    /// </summary>
    public void OnBuyPremiumRabbitClicked()
    {
        var rabData = RabbitDataManager.Singleton.GetRabbitData(m_rabbitType);
        if (m_rabShop != null && m_rabInShopData != null)
            m_rabShop.OnBuyRabbitClicked(m_rabInShopData, ResourceManager.ResourcesTypes.Gems, m_rabbitGemCost, m_rabbitPlace.transform.position);
    }

    /// <summary>
    /// Removes the model along with the window, so the next opening starts without it.
    /// </summary>
    public override void OnCloseClicked()
    {
        base.OnCloseClicked();
        if (m_rabbit)
            Destroy(m_rabbit.gameObject);
    }
}
