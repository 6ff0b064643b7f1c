/*
 * Per-rabbit panel in the residential floor. It shows the tired countdown and rabbit info, and
 * while a workplace picks a worker it shows the hire panel with the skill bonus and rest time.
 * Instant rest costs c_InstatntRestPrice Carrdogs and calls back into RabbitController. Sending to
 * work goes through the chosen workplace and then closes choose mode on TowerManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RabbitResidentialUI : MonoBehaviour
{
    #region FIELDS

	/// <summary>
	/// Price in Carrdogs for skipping the rest, used both for the labels and for the affordability
	/// checks.
	/// </summary>
	public const int c_InstatntRestPrice = 2; 

    public Text m_InstantRestCostAmountText;

    public Transform m_SearchWorkPanels;

    public Transform m_rabbitInfo;

    public Transform m_tiredVisual;
    public Image m_cooldownProgressBar;
    public Text m_cooldownText;

    public Image m_bonusIcon;
    public Text m_bonusAmount;  
    public Text m_cooldownAmount;  
    public Image m_inputIcon;
    public Text m_inputAmount;

    public Button m_restButton;
    public Button m_hireButton;

    private RabbitController m_rabbitController;
    private Workplace m_currentWorkplace;

    public Animator m_tiredProgressBarAnimator;

    [SerializeField]
    private Transform m_hirebuttonResting;
    [SerializeField]
    private Transform m_hirebuttonNormal;

	private const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Rabbit;

    #endregion

    #region MONOBEHAVIOUR_CALLBACKS

    private void Awake()
    {
        m_SearchWorkPanels.gameObject.SetActive(false);
        m_InstantRestCostAmountText.text = c_InstatntRestPrice.ToString();
    }

    #endregion

    #region SELECT WORKPLACE

    public void SetRabbitController(RabbitController rabbitController)
    {
        m_rabbitController = rabbitController; 
    }

    /// <summary>
    /// Shows the rest-priced hire button for a Tired rabbit and the normal one otherwise, then
    /// fills in the bonus and rest time this workplace would give.
    /// </summary>
    public void ChooseRabbitForWorkMode(Workplace workplace)
    {
        m_currentWorkplace = workplace;

        m_SearchWorkPanels.gameObject.SetActive(true);

        if (m_rabbitController.GetRabbitState == RabbitController.RabbitState.Tired)
        {
            m_hirebuttonNormal.gameObject.SetActive(false);
            m_hirebuttonResting.gameObject.SetActive(true);
        }
        else
        {
            m_hirebuttonNormal.gameObject.SetActive(true);
            m_hirebuttonResting.gameObject.SetActive(false);
        }

        m_bonusIcon.sprite = ResourceManager.Singleton.GetResourceSprite(workplace.GetWorkplaceProductionType());
        // The bonus shown is the rabbit's skill level for the resource this workplace produces.
        m_bonusAmount.text = "+" + m_rabbitController.GetSkillsController().GetSkillLevelForReasourceType(workplace.GetWorkplaceProductionType()).ToString();

        int minutes = Mathf.FloorToInt(workplace.GetTiredTimeInMinutes());

        // Up to 90 minutes the label shows minutes; above that it shows whole hours, so 150 shows
        // "2h" and 90 shows "90m".
        if(minutes>90){
            m_cooldownAmount.text = Mathf.FloorToInt(minutes/60).ToString()+"h";
        }else{
            m_cooldownAmount.text = minutes.ToString()+"m";
        }

        RabbitData rabbitData = RabbitDataManager.Singleton.GetRabbitData(m_rabbitController.GetRabbitType());

        m_InstantRestCostAmountText.text = c_InstatntRestPrice.ToString();
    }

    public void RefreshRabbitStats()
    {
        // Outside choose mode there is no workplace whose bonus could be shown.
        if (m_currentWorkplace == null)
        {
            return;
        }

        m_bonusAmount.text = "+" + m_rabbitController.GetSkillsController().GetSkillLevelForReasourceType(m_currentWorkplace.GetWorkplaceProductionType()).ToString();
    }
                    
    public void EndChooseRabbitForWorkMode()
    {
        m_hireButton.interactable = true;
        m_currentWorkplace = null;
        m_SearchWorkPanels.gameObject.SetActive(false);
    }

    public void OnGoToWorkClicked()
    {
        // The state is read once, so after a paid instant rest the ReadyToWork branch below does
        // not send the rabbit a second time.
        RabbitController.RabbitState rState = m_rabbitController.GetRabbitState;
        RabbitData rabbitData = RabbitDataManager.Singleton.GetRabbitData(m_rabbitController.GetRabbitType());

        if (rState == RabbitController.RabbitState.Tired)
        {
            // A Tired rabbit can be hired only by paying the rest price first; without enough
            // Carrdogs, only a popup is shown.
            if (ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Carrdogs) >= c_InstatntRestPrice)
            {    
                InstantRestWithPay(false);
                SendRabbitToWork();
            }
            else
            {
                ConfirmationPopup.Singleton.Show("You have no more carrdogs. Produce some carrdogs or wait untill the rabbit is rested", null, ConfirmationPopup.Mode.OK_Only);
            }
        }

        if (rState == RabbitController.RabbitState.ReadyToWork)
        {
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitBtnClick);
            SendRabbitToWork();
        }
    }

	private void SendRabbitToWork(bool fromGems = false)
    {
        // Sending needs synced time; otherwise the click has no effect.
        if (TimeManagerTD.Singleton.IsTimeSyncedWithServer == false)
        {
            return;
        }
        RabbitData rabbitData = RabbitDataManager.Singleton.GetRabbitData(m_rabbitController.GetRabbitType());

        m_currentWorkplace.SendRabbitToWorkplace(m_rabbitController);
        TowerManager.Singleton.EndChooseWorkForRabbitMode(m_currentWorkplace.transform);
    }

    private void StartRabbitNotReadyAnimation(){
        m_tiredProgressBarAnimator.SetTrigger("start");
    }

    public void RabbitStateChangedState(RabbitController.RabbitState rState)
    {
        // The tired visual is shown only while Tired; the rabbit info is shown when the rabbit is
        // at home, that is ReadyToWork or Tired.
        if (rState == RabbitController.RabbitState.Tired)
        {
            m_tiredVisual.gameObject.SetActive(true);
        }
        else
        {
            m_restButton.interactable = true;
            m_tiredVisual.gameObject.SetActive(false);
        }

        if (rState == RabbitController.RabbitState.ReadyToWork || rState == RabbitController.RabbitState.Tired)
        {
            m_rabbitInfo.gameObject.SetActive(true);
        }
        else
        {
            m_rabbitInfo.gameObject.SetActive(false);
        }
    }

    public void UpdateTiredCooldownTimer(DateTime endOfTiredCooldown, int cooldownTimeInMinutes)
    {
        m_InstantRestCostAmountText.text = c_InstatntRestPrice.ToString();

        if (TimeManagerTD.Singleton.IsTimeSyncedWithServer == false)
        {
            return;
        }

        // Remaining time is the saved end time minus the current server time.
        TimeSpan timeSpan = endOfTiredCooldown - TimeManagerTD.Singleton.GetCurrDateTime();

        // Whole hours include whole days, so a rest of 24 h or more shows, e.g., 26:00:00.
        if ((int)timeSpan.TotalHours > 0)
        {
            m_cooldownText.text = ((int)timeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
        }
        else
        {
            // Under one hour the text is only mm:ss.
            m_cooldownText.text = timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
        }

        // The bar shows the fraction left; for example, 12 of 30 minutes left gives 720 / 1800 =
        // 0.4.
        m_cooldownProgressBar.fillAmount = (float)timeSpan.TotalSeconds / (cooldownTimeInMinutes * 60);
    }

    public void OnInstantRest()
    {
        if (ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Carrdogs) >= c_InstatntRestPrice)
        {
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitSpeedUp);
            InstantRestWithPay();
        }
        else
        {
            // Without enough Carrdogs, the not-enough-resources window gets InstantRestWithPay as
            // its callback.
            UIManager.Singleton.OpenNotEnoughtresourcesWindow(InstantRestWithPay, c_InstatntRestPrice, ResourceManager.ResourcesTypes.Carrdogs);
        }
    }

    private void InstantRestWithPay(bool fromGems = false)
    {
        // The price is taken by adding a negative amount of Carrdogs.
        ResourceManager.Singleton.AddResource(-c_InstatntRestPrice, ResourceManager.ResourcesTypes.Carrdogs, ResourceSourceCategory.Rabbit, "RestRabb", ResourceManager.AddMode.UpToLimt, true);

        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitSpeedUp);


        ResourceManagerVisual.Singleton.ShowDecreaseEffectWorld(transform.position, -c_InstatntRestPrice, ResourceManager.ResourcesTypes.Carrdogs);

        m_rabbitController.InstantRestRabbit();
    }

    public void OnClickRabbitInfo()
    {
        UIManager.Singleton.OpenRabbitInfoWindow(m_rabbitController.GetRabbitType(), m_rabbitController);
    }

    #endregion
}
