/*
 * Button for one powerup that can be dragged onto the board. Update recomputes every frame whether
 * the button is usable and dims it when it is not. RefreshAmountVisualization shows the charge
 * count and the free-powerup labels. While dragging, the button reports to TopHUDController and
 * follows the pointer. On release, the drop point and the charges choose between starting the
 * powerup, opening the shop or doing nothing, and the button snaps back to its place.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PowerupWindowBtn : MonoBehaviour
{
    public Image m_powerupImage;
    public Text m_amountText;
    public Color m_noPowerupTextColor = Color.red;
    private Color m_initialPowerupTextColor = Color.white;
    public int m_powerupId;
    private int m_numCharges = 0;
    private bool m_started = false;
    private bool m_isVisible = true;
    private Vector3 m_initialLocalPos;
    public Transform[] m_selectedGraphics;
    public Transform[] m_freePowerupMessage;
    public Transform[] m_amountPoerupMessage;
    public TopHUDController m_topHud;
    
    public Image[] m_imagesToOperate;
    public Text[] m_textsToOperate;
    public float m_nonInteractableAlpha = 0.3f;
    private bool m_interactable = false;

	// Use this for initialization
	void Start ()
    {
        // Guarded because RefreshAmountVisualization may call Start before Unity does, and the
        // cached values must be taken only once.
        if (m_started)
            return;

        m_started = true;
        m_initialLocalPos = transform.localPosition;
        m_initialPowerupTextColor = m_amountText.color;
        m_powerupImage.sprite = PowerupsManager.Singleton.GetPowerup(m_powerupId).GetIcon();
	}

    public bool Interactable
    {
        get { return m_interactable; }
        set 
        {
            m_interactable = value; 
            
            // Only alpha changes: 1 when interactable, otherwise m_nonInteractableAlpha. The RGB
            // of each image and text is kept.
            float alpha = 1;
            if (m_interactable == false)
                alpha = m_nonInteractableAlpha;

            for (int i = 0; i < m_imagesToOperate.Length; i++)
            {
                Color tmpCol = m_imagesToOperate[i].color;
                tmpCol.a = alpha;
                m_imagesToOperate[i].color = tmpCol;
            }

            for (int i = 0; i < m_textsToOperate.Length; i++)
            {
                Color tmpCol = m_textsToOperate[i].color;
                tmpCol.a = alpha;
                m_textsToOperate[i].color = tmpCol;
            }
        }
    }

    public bool DoesMakeSenseToUseNow
    {
        get {return PowerupsManager.Singleton.GetPowerup(m_powerupId).DoesMakeSenseToUseNow();}
    }

    public string LocalizedDesc
    {
        get {return PowerupsManager.Singleton.GetPowerup(m_powerupId).GetLocalizedDescription();}
    }

    public int NumCharges
    {
        get { return m_numCharges; }
    }

    public void RefreshAmountVisualization()
    {
        if (m_started == false)
            Start();

        // Marathon challenges always show 3 charges, whatever amount is stored.
        if (InformationExchanger.Singleton.m_nextContestTpe == InformationExchanger.ContestTypes.MarathonChallenge)
        {
            m_numCharges = 3;
            m_amountText.text = "3";
        }
        else
        {
            m_numCharges = PowerupsManager.Singleton.GetPowerupAmount(m_powerupId);
            m_amountText.text = m_numCharges.ToString();
        }


        if (m_numCharges > 0)
        {
            m_amountText.color = m_initialPowerupTextColor;
        }
        else
        {
            m_amountText.color = m_noPowerupTextColor;
        }

        // Exactly one group of labels is active: the free labels when the powerup costs nothing,
        // otherwise the amount labels.
        bool freePowerup = LevelPowerupsManager.Singleton.ShouldPowerupBeFree;
        for (int i = 0; i < m_freePowerupMessage.Length; i++)
        {
            m_freePowerupMessage[i].gameObject.SetActive(freePowerup);
        }

        for (int i = 0; i < m_amountPoerupMessage.Length; i++)
        {
            m_amountPoerupMessage[i].gameObject.SetActive(!freePowerup);
        }
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        if (m_interactable == false)
            return;

        PointerEventData pointerEvenData = eventData as PointerEventData;
        if (pointerEvenData == null)
            return;

    }

    public void OnDrag(BaseEventData eventData)
    {
        if (m_interactable == false)
            return;

        PointerEventData pointerEvenData = eventData as PointerEventData;
        if (pointerEvenData == null)
            return;

        m_topHud.OnPowerupDragStart(this);

        // The pointer's screen position becomes a world point through the origin of the camera
        // ray. The z value is kept so the button stays at its own depth.
        Vector3 newWorldPos = GameCameraLogic.m_Singleton.GetCamera().ScreenPointToRay(pointerEvenData.position).origin;
        newWorldPos.z = transform.position.z;
        transform.position = newWorldPos;
    }

    public void OnEndDrag(BaseEventData eventData)
    {
        PointerEventData pointerEvenData = eventData as PointerEventData;
        if (pointerEvenData == null)
            return;

        m_topHud.OnPowerupDragStart(this);

        Vector3 newWorldPos = GameCameraLogic.m_Singleton.GetCamera().ScreenPointToRay(pointerEvenData.position).origin;
        newWorldPos.z = transform.position.z;

        // Dropped below world y 0 counts as on the board; anywhere else, or a disabled button, does
        // nothing.
        bool usePowerup = newWorldPos.y < 0 && m_interactable;
        TopHUDController.EDragResults result = TopHUDController.EDragResults.Nothing;
        if (usePowerup)
        {
            if (LevelPowerupsManager.Singleton.ShouldPowerupBeFree || m_numCharges > 0)
                result = TopHUDController.EDragResults.StartPowerup;
            else
                result = TopHUDController.EDragResults.OpenShop;
        }
        
        m_topHud.OnPowerupDragEnd(this, result);

        // Always returns to the position cached in Start, whatever the result.
        transform.localPosition = m_initialLocalPos;
    }

	// Update is called once per frame
	void Update ()
    {
        if (!m_isVisible)
            return;

        bool interactable = GameBoard.Singleton.IsBoardBusy() == false;
        interactable &= TDLevelManager.m_Singleton.LevelFinished == false;
        interactable &= GameCompanionManager.Singleton.IsBusy == false;
        // While any button is being dragged, only that button can stay interactable and the rest
        // dim.
        if (m_topHud.DraggedBtn != null)
            interactable &= m_topHud.DraggedBtn == this;

        Interactable = interactable && DoesMakeSenseToUseNow;
    }
}
