/*
 * Offers to cover a resource shortfall for the gem price set in m_premiumCurrencyPrice. One
 * Initialize overload records a single missing amount of one resource type. The other reduces a
 * list of items, in place, to what the player still lacks. Both overloads write the price labels
 * and store a callback. OnBuyClicked checks the gem balance and deducts the price. It then grants
 * either the item list or the single amount, invokes the callback with true and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NotEnoughResourcesWindow : UIWindow
{
    public int m_premiumCurrencyPrice;
    public Text[] m_priceTexts;

    const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.NotEnoughtResourceWindow;

    int m_missingAmount = 0;
    ResourceManager.ResourcesTypes m_resourceTpe = ResourceManager.ResourcesTypes.None;
    OrderData.OrderItem[] m_needResources;

    UnityAction<bool> m_actionAfterBuy;

    public void Initialize(UnityAction<bool> action, int resourceAmount, ResourceManager.ResourcesTypes tpe)
    {
        // An empty list makes OnBuyClicked take the single-amount path, which uses m_missingAmount
        // and m_resourceTpe.
        m_needResources = new OrderData.OrderItem[0];

        if (tpe == ResourceManager.ResourcesTypes.Gems)
        {
            //ping user about not enough gems
            ConfirmationPopup.Singleton.Show("not_enough_gems", null, ConfirmationPopup.Mode.OK_Only);
        }

        SetPremiumTexts();


        // Example: resourceAmount 50 with 30 held gives a missing amount of 20.
        m_missingAmount = (resourceAmount - ResourceManager.Singleton.GetResourceAmount(tpe));
        m_resourceTpe = tpe;

        m_actionAfterBuy = action;
    }

    public void Initialize(UnityAction<bool> action, params OrderData.OrderItem[] needItems)
    {
        m_needResources = new OrderData.OrderItem[0];

        for (int i = 0; i < needItems.Length; i++)
        {
            if (needItems[i].m_orderResourceType == ResourceManager.ResourcesTypes.Gems)
            {
                //ping user about not enough gems
                ConfirmationPopup.Singleton.Show("not_enough_gems", null, ConfirmationPopup.Mode.OK_Only);
            }

            // The element in needItems is overwritten with the shortfall, clamped at 0. Example: 8
            // needed with 3 held gives 5; 8 needed with 10 held gives 0. The caller's array
            // therefore holds the reduced amounts afterwards.
            needItems[i].m_amount = Mathf.Clamp((needItems[i].m_amount - ResourceManager.Singleton.GetResourceAmount(needItems[i].m_orderResourceType)), 0, needItems[i].m_amount);
        }

        SetPremiumTexts();

        m_needResources = needItems;

        m_actionAfterBuy = action;
    }

    void SetPremiumTexts()
    {
        for (int i = 0; i < m_priceTexts.Length; i++)
        {
            m_priceTexts[i].text = m_premiumCurrencyPrice.ToString();
        }
    }

    public void OnBuyClicked()
    {
        // m_windowIsActive comes from UIWindow. Clicks are ignored while the window is not active.
        if (!m_windowIsActive)
            return;

        // If the player has too few gems, only the popup is shown. The window stays open and the
        // callback is not invoked.
        if (ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Gems) < m_premiumCurrencyPrice)
        {
            ConfirmationPopup.Singleton.Show("not_enough_gems", null, ConfirmationPopup.Mode.OK_Only);
        }
        else
        {
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitIncreaseCurrency);
            // A negative amount deducts the price from the gem balance.
            ResourceManager.Singleton.AddResource(-m_premiumCurrencyPrice, ResourceManager.ResourcesTypes.Gems, ResourceSourceCategory.NotEnoughtResourceWindow, "PayForResources", ResourceManager.AddMode.OverMax);

            ResourceManagerVisual.Singleton.ShowDecreaseEffect(transform.position, (int)-m_premiumCurrencyPrice, ResourceManager.ResourcesTypes.Gems);
            
            // A non-empty list means the list overload ran last, so its per-item shortfalls are
            // granted. Otherwise the single recorded amount is granted.
            if (m_needResources.Length > 0)
            {
                foreach (var item in m_needResources)
                {
                    AddResourceWithVisualize(item.m_amount, item.m_orderResourceType);
                }
            }
            else
            {
                AddResourceWithVisualize(m_missingAmount, m_resourceTpe);
            }

            // This callback only receives true, and only after a completed purchase.
            if (m_actionAfterBuy != null)
            {
                m_actionAfterBuy.Invoke(true);
            }

            OnCloseClicked();
        }
    }

    /// <summary>
    /// Credits amount of resourceType under the NotEnoughtResourceWindow source with the reason
    /// "BoughtWithGems".
    /// </summary>
    private void AddResourceWithVisualize(int amount, ResourceManager.ResourcesTypes resourceType)
    {
        ResourceManager.Singleton.AddResource(amount, resourceType, ResourceSourceCategory.NotEnoughtResourceWindow, "BoughtWithGems", ResourceManager.AddMode.OverMax);
    }
}
