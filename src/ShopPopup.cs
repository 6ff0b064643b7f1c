using System;
using UnityEngine;

/// <summary>
/// The shop popup: each product is an in-app purchase (IAPManager) and grants its contents only
/// when the purchase succeeds; a failed one shows why. Whoever opened the shop hears when it closes.
/// </summary>
public class ShopPopup : MonoBehaviour, PopupWindow.Listner, IAPManager.Listner
{
    public interface Listner
    {
        void OnShopHidden();
    }

    /// <summary>
    /// A product on sale: its purchase id (an IAPManager consumable's userFriendlyId) and what it
    /// grants: energy at once, and powerups each day for some days (the map grants them as the
    /// daily purchase bonus).
    /// </summary>
    [Serializable]
    public class ShopProduct
    {
        public string m_productId = string.Empty;
        public int m_energy;
        public int m_powerupsPerDay;
        public int m_days;
    }

    public PopupWindow m_window;
    public ShopProduct[] m_products = new ShopProduct[0];

    private Listner m_listner;

    public static ShopPopup Singleton { get; private set; }

    private void Awake()
    {
        Singleton = this;
    }

    private void OnDestroy()
    {
        Singleton = null;
    }

    public void Show(Listner listner)
    {
        m_listner = listner;
        m_window.Show("shop_window_header", this);
    }

    /// <summary>
    /// A product's buy button; productIdx indexes m_products.
    /// </summary>
    public void OnBuyClicked(int productIdx)
    {
        SharedSoundsManager.Singleton.PlayButtonClick();

        IAPManager.Singleton.BuyConsumable(m_products[productIdx].m_productId, this);
    }

    public void OnPurcheaseSuccess(string userFriendlyId)
    {
        for (int i = 0; i < m_products.Length; ++i)
        {
            if (m_products[i].m_productId == userFriendlyId)
            {
                CampaignManager.Singleton.AddStaminaCharges(m_products[i].m_energy, true);
                if (m_products[i].m_days > 0)
                {
                    PowerupsManager.Singleton.AddPowerupSubscription(m_products[i].m_powerupsPerDay, m_products[i].m_days);
                }
            }
        }

        ConfirmationPopup.Singleton.Show("purchase_successful", null, ConfirmationPopup.Mode.OK_Only);
    }

    public void OnPurcheaseFailed(string localizedReason)
    {
        ConfirmationPopup.Singleton.Show(localizedReason, null, ConfirmationPopup.Mode.OK_Only);
    }

    /// <summary>
    /// The popup hides itself before the listener hears it, so a listener reopening its own
    /// window gets the back button on top.
    /// </summary>
    public bool OnCloseWindowClicked()
    {
        m_window.Hide();

        Listner listner = m_listner;
        m_listner = null;
        if (listner != null)
        {
            listner.OnShopHidden();
        }
        return false;
    }
}
