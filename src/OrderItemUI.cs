/*
 * Shows one order as a row in the order list. FillWithData stores the order, shows its award and
 * XP amounts, award sprite, company portrait and ready marker, and hooks the button to open
 * details. Details open in the nearest OrderWindow found among its parents. Select and Deselect
 * swap the background sprite. PlayExecuteAnim starts the executed animation, whose last keyframe
 * calls ExecuteAnimEnded. That method destroys the row and tells the window to finish the order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class OrderItemUI : MonoBehaviour {

    public Button m_Button;
    public Image m_companyImage;
    public Image m_isReadyImage;

    [Header("Award")]
    public Text m_awardText;
    public Image m_awardImage;
    public Text m_awardXpText;
    public Image m_awardXpImage;

    [Header("Background")]
    public Image m_backgroundImage;
    [SerializeField]
    private Sprite m_backgroundSelected;
    [SerializeField]
    private Sprite m_background;

    private OrderData m_data;
    private Animator m_animator;

    void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    public void FillWithData(OrderData data)
    {
        m_data = data;
        m_awardText.text = data.m_awardAmount.ToString();
        m_awardImage.sprite = ResourceManager.Singleton.GetResourceSprite(data.m_awardType);
        m_awardXpText.text = data.m_awardXpAmount.ToString();
        m_companyImage.sprite = OrderManager.Singleton.m_companyPortraits[(int) data.m_companyId];

        UpdateReadyState();
        // Each call adds one more listener, so filling the same row twice would open details twice
        // per click.
        m_Button.onClick.AddListener(OnShowDetailsBtnClicked);
    }

    public void UpdateReadyState()
    {
        // Readiness is read from the order at call time, so the marker changes only when this is
        // called again.
        m_isReadyImage.enabled = isOrderReady();
    }

    public bool isOrderReady()
    {
        return m_data.IsOrderReady();
    }

    public void OnShowDetailsBtnClicked()
    {
        OrderWindow window = GetOrderWindow();

        window.DisplayDetails(m_data);
    }

    public void Deselect()
    {
        m_backgroundImage.sprite = m_background;
    }

    public void Select()
    {
        m_backgroundImage.sprite = m_backgroundSelected;
    }

    public void PlayExecuteAnim()
    {
        // The Animator comes from Awake through RequireComponent. This check skips the animation
        // if it is missing.
        if(m_animator != null)
        {
            m_animator.Play("OrderItemExecutedAnimation", 0);
        }
    }

    /// <summary>
    /// Called from animation on last keyframe
    /// </summary>
    public void ExecuteAnimEnded()
    {
        // Unity delays Destroy until the end of the frame, so the parent lookup below still finds
        // the window.
        Destroy(this.gameObject);

        OrderWindow window = GetOrderWindow();

        window.FinishExecuteOrder();
    }

    private OrderWindow GetOrderWindow()
    {
        // Searches this object and its ancestors. The cast yields null when no OrderWindow is
        // found.
        UnityEngine.Object parentObject = gameObject.GetComponentInParent(typeof(OrderWindow));
        return parentObject as OrderWindow;
    }
}
