/*
 * Popup that shows a game mode's localized description and an instance of its visual prefab,
 * pausing the game while it is open. Show opens it at once with a close button. ShowForGameStart
 * hides the button, opens the popup after 1.2 seconds and closes it on its own 1.2 seconds later.
 * A tap that begins and is released, the close button or the timer all reach HideInternal, which
 * hides the popup, resumes the game and notifies the listener.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ModeDescWindow : MonoBehaviour
    , PopupWindow.Listner
{
    #region Public members

    public interface Listner
    {
        void OnModeWindowClosedNormaly();
    }

    public Text m_descText;
    public Transform m_descVisPlace;

    #endregion

    #region Private members

    private ModeVisBase m_createdVis = null;
    private Listner m_listner = null;
    public PopupWindow m_window;
    /// <summary>
    /// Set only by ShowForGameStart, and cleared whenever the window hides.
    /// </summary>
    private bool m_hideWithTime = false;
    /// <summary>
    /// Set again by each ShowForGameStart.
    /// </summary>
    private float m_timeTillHide = 1.2f;

    public Transform m_closeBtn;
    /// <summary>
    /// Set when a touch begins while the window is shown. The window closes as soon as no touches
    /// remain.
    /// </summary>
    bool m_tapIsDown = false;

    #endregion

    #region Properties

    public static ModeDescWindow Singleton { get; set; }

    #endregion

    #region Unity Events

    void Awake()
    {
        Singleton = this;
    }

    void OnDestroy()
    {
        Singleton = null;
    }

    #endregion

    #region Public Methods

    public void SetListner(Listner listner)
    {
        m_listner = listner;
    }

    public void ChangeDisplayedMode(ModeVisBase modeVisPrefab )
    {
        ChangeModeInternal(modeVisPrefab);
    }

    public void Show(ModeVisBase modeVisPrefab)
    {
        // Cleared so that a flag left over from a previous showing cannot close the window on its
        // first frame without touches.
        m_tapIsDown = false;
        m_hideWithTime = false;
        ChangeModeInternal(modeVisPrefab);
        m_closeBtn.gameObject.SetActive(true);
        ShowInternal();
    }

    public void ShowForGameStart(ModeVisBase modeVisPrefab)
    {
        m_tapIsDown = false;
        m_hideWithTime = true;
        m_timeTillHide = 1.2f;
        m_closeBtn.gameObject.SetActive(false);
        ChangeModeInternal(modeVisPrefab);
        StartCoroutine(ShowInternalDelayed());
    }


    #endregion

    #region Private Methods

    IEnumerator ShowInternalDelayed()
    {
        // WaitForSeconds runs on scaled time, while the auto-close countdown in Update uses
        // TimeManagerTD's delta.
        yield return new WaitForSeconds(1.2f);
        ShowInternal();
    }

    void ShowInternal()
    {
        m_window.Show(string.Empty, this);
        TimeManagerTD.Singleton.PauseGame();
        TutorialManager.Singleton.OnModeDescWindowShow();
        SharedSoundsManager.Singleton.PlayButtonClick();
    }

    void ChangeModeInternal(ModeVisBase modeVisPrefab)
    {
        m_descText.text = LocalizationSystem.m_Singleton.GetLocalizedString(modeVisPrefab.m_modeDestTextId);

        // The previous visual is destroyed before the new one is created, so only one sits under
        // m_descVisPlace.
        if (m_createdVis != null)
        {
            Object.Destroy(m_createdVis.gameObject);
            m_createdVis = null;
        }
        m_createdVis = Object.Instantiate<ModeVisBase>(modeVisPrefab, m_descVisPlace.transform.position, m_descVisPlace.transform.rotation);
        m_createdVis.transform.SetParent(m_descVisPlace.transform);
        // Scale is reset after parenting because SetParent keeps world scale by default.
        m_createdVis.transform.localScale = Vector3.one;
        m_createdVis.SwitchVisToDescWindowMode();
    }

    public bool OnCloseWindowClicked()
    {
        HideInternal();
        return false;
    }

    void HideInternal()
    {
        m_hideWithTime = false;
        m_window.Hide();
        TimeManagerTD.Singleton.ResumeGame();
        if (m_listner != null)
            m_listner.OnModeWindowClosedNormaly();
    }

    void Update()
    {
        // Nothing runs while the popup is hidden, so tap tracking and the countdown advance only
        // while it is shown.
        if (!m_window.gameObject.activeSelf)
            return;
        if (m_tapIsDown)
        {
            if (TDClickManager.m_Singleton.NumActiveTouches == 0)
            {
                m_hideWithTime = false;
                HideInternal();
                return;
            }
        }
        else
        {
            if(TDClickManager.m_Singleton.NumActiveTouches > 0)
                if (TDClickManager.m_Singleton.GetTouchAtIdx(0).phase == TouchPhase.Began)
                    m_tapIsDown = true;
        }

        if (m_hideWithTime)
        {
            // Counts down from the 1.2 set in ShowForGameStart and hides once the value drops
            // below zero.
            m_timeTillHide -= TimeManagerTD.Singleton.GetRealTimeDelta();
            if (m_timeTillHide < 0)
            {
                m_hideWithTime = false;
                HideInternal();
            }
        }
    }

    #endregion
}
