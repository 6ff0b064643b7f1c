/*
 * Shows the rewards of a finished order and pays them out when the panel closes. OpenWindow fills
 * the company portrait and the coin and XP labels from the OrderData, plays the open animation and
 * a sound. Closing, directly or through ClaimOrderRewards, asks OrderManager to execute the order
 * by name, which removes the ordered resources. It then grants the coin and XP awards, starts earn
 * effects from the claim button, removes the row from the order window, raises the order-completed
 * event and closes both windows. OpenWindow must come first, because closing reads the stored
 * order and window.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class OrderClaimPanel : UIWindow
{
    [SerializeField]
    private GameObject m_claimButton;
    [SerializeField]
    private Text m_xpRewardAmount;
    [SerializeField]
    private Text m_coinsRewardAmount;
    [SerializeField]
    private Image m_companyImage;

    private OrderData m_orderData;
    private Animator m_animator;
    private OrderWindow m_orderWindow;

    const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Order;

    private void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    public void OpenWindow(OrderWindow window, OrderData data)
    {
        base.OpenWindow();

        m_orderWindow = window;
        m_orderData = data;

        // The company id indexes the portrait array, so m_companyPortraits needs one sprite per
        // OrderCompany value below Count.
        m_companyImage.sprite = OrderManager.Singleton.m_companyPortraits[(int)data.m_companyId];
        m_xpRewardAmount.text = data.m_awardXpAmount.ToString();
        m_coinsRewardAmount.text = data.m_awardAmount.ToString();

        m_animator.Play("OpenWindow");
        
        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitOrderShipped);
    }

    public void ClaimOrderRewards()
    {
        OnCloseClicked();
    }

    public override void OnCloseClicked()
    {
        string orderName = m_orderData.name;
        // The order must still be active. ExecuteOrderNoRewards returns null for an unknown name,
        // and the fields below are read from its result.
        OrderData executedOrder = OrderManager.Singleton.ExecuteOrderNoRewards(orderName);

        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitIncreaseCurrency);

        ResourceManager.Singleton.AddResource(executedOrder.m_awardAmount, executedOrder.m_awardType, ResourceSourceCategory.Order, "OrderReward", ResourceManager.AddMode.OverMax);
        // Coins use OverMax mode, but XP uses UpToLimt mode.
        ResourceManager.Singleton.AddResource(executedOrder.m_awardXpAmount, ResourceManager.ResourcesTypes.XP, ResourceSourceCategory.Order, "OrderReward", ResourceManager.AddMode.UpToLimt);

        ResourceManagerVisual.Singleton.VisualizeEarn(m_claimButton.gameObject, ResourceManagerVisual.Singleton.GetTargetCollectPosition(executedOrder.m_awardType), executedOrder.m_awardType, executedOrder.m_awardAmount, false);
        ResourceManagerVisual.Singleton.VisualizeEarn(m_claimButton.gameObject, ResourceManagerVisual.Singleton.GetTargetCollectPosition(ResourceManager.ResourcesTypes.XP), ResourceManager.ResourcesTypes.XP, executedOrder.m_awardXpAmount, false);
        
        m_orderWindow.RemoveOrderItem(orderName);
        EventManager.Singleton.OnOrderCompletedEvent();

        // This panel closes first, then the order window behind it.
        base.OnCloseClicked();
        m_orderWindow.OnCloseClicked();
    }

}
