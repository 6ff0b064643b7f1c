/*
 * Opens a popup that explains the current game condition. GetVisPrefab picks the prefab that
 * matches the condition type, and CreateConditionVis builds it under m_descVisPlace and fills the
 * localized text from it. ShowInternal then opens m_window and pauses the game. The window closes
 * through the close-button callback, through a tap that is pressed and released, or through a
 * real-time timer in game-start mode, and each of these resumes the game. Awake and OnDestroy set
 * and clear the static Singleton.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ConditionDescWindow : MonoBehaviour, PopupWindow.Listner
{
    public static ConditionDescWindow Singleton
    {
        get;
        set;
    }

    /// <summary>
    /// Maps condition types to prefabs, and the first matching entry wins.
    /// </summary>
    public ConditionVisPrefab[] m_visPrefabs;

    public Text m_descText;
    public Transform m_descVisPlace;
    private ConditionVisBase m_createdVis;
    public PopupWindow m_window;

    public Transform m_closeBtn;

    /// <summary>
    /// Set when a touch begins while the window is open, so the window hides once all fingers lift.
    /// A touch already held when the window opened does not count.
    /// </summary>
    private bool m_tapIsDown = false;
    /// <summary>
    /// Seconds of real time before the game-start popup closes itself; set again by each
    /// ShowForGameStart.
    /// </summary>
    private float m_timeTillHide = 2.2f;
    /// <summary>
    /// True only for the game-start popup until it hides. HideInternal clears it so the timer
    /// cannot close the window a second time.
    /// </summary>
    private bool m_hideWithTime = false;

    private void Awake()
    {
        Singleton = this;
    }

    private void OnDestroy()
    {
        Singleton = null;
    }

    /// <summary>
    /// Manual open: shows the close button, has no auto-hide timer and opens at once.
    /// </summary>
    public void Show()
    {
        m_tapIsDown = false;
        m_hideWithTime = false;

        CreateConditionVis();
        m_closeBtn.gameObject.SetActive(true);
        ShowInternal();
    }

    public void ShowForGameStart()
    {
        m_tapIsDown = false;
        m_hideWithTime = true;
        m_timeTillHide = 2.2f;

        m_closeBtn.gameObject.SetActive(false);

        CreateConditionVis();
        // The visual is built now, but the window opens 1.2 seconds later. The game is paused only
        // at that point, inside ShowInternal.
        StartCoroutine(ShowInternalDelayed());
    }

    private IEnumerator ShowInternalDelayed()
    {
        yield return new WaitForSeconds(1.2f);

        ShowInternal();

    }

    private void ShowInternal()
    {
        // Passing this as the listener routes the close button back to OnCloseWindowClicked.
        m_window.Show(string.Empty, this);
        TimeManagerTD.Singleton.PauseGame();
        SharedSoundsManager.Singleton.PlayButtonClick();
    }

    private void CreateConditionVis()
    {
        // Destroys the previous visual so that repeated opens do not stack copies under the
        // placeholder.
        if (m_createdVis != null)
        {
            Destroy(m_createdVis.gameObject);
            m_createdVis = null;
        }

        m_createdVis = Instantiate(GetVisPrefab(), m_descVisPlace.transform.position, m_descVisPlace.transform.rotation) as ConditionVisBase;
        m_createdVis.transform.SetParent(m_descVisPlace.transform);
        // SetParent keeps the world transform, so the local scale is reset to one afterwards.
        m_createdVis.transform.localScale = Vector3.one;
        m_descText.text = LocalizationSystem.m_Singleton.GetLocalizedString(m_createdVis.m_descId);
    }

    public bool OnCloseWindowClicked()
    {
        HideInternal();

        return false;
    }

    private void HideInternal()
    {
        m_hideWithTime = false;
        m_window.Hide();
        // Pairs with the PauseGame in ShowInternal.
        TimeManagerTD.Singleton.ResumeGame();

    }

    private void Update()
    {
        if (m_window.gameObject.activeSelf)
        {
            if (m_tapIsDown)
            {
                // The tap counts as finished only when no touches remain, so a tap anywhere on
                // screen closes the window on release.
                if (TDClickManager.m_Singleton.NumActiveTouches == 0)
                {
                    m_hideWithTime = false;
                    HideInternal();
                }
            }
            else
            {
                if (TDClickManager.m_Singleton.NumActiveTouches > 0)
                {
                    if (TDClickManager.m_Singleton.GetTouchAtIdx(0).phase == TouchPhase.Began)
                    {
                        m_tapIsDown = true;
                    }
                }
            }

            if (m_hideWithTime)
            {
                // Counts real time because the game is paused while the window is shown. With 2.2
                // the window hides about 2.2 real seconds after it appears. If a tap has already
                // hidden it this frame, m_hideWithTime is false and this step is skipped.
                m_timeTillHide -= TimeManagerTD.Singleton.GetRealTimeDelta();
                if (m_timeTillHide < 0)
                {
                    m_hideWithTime = false;
                    HideInternal();
                }
            }
        }
    }

    private ConditionVisBase GetVisPrefab()
    {
        GameConditionBase.EConditionTpe tpe = GameModeManager.Singleton.GameCondition.Tpe;
        for (int i = 0; i < m_visPrefabs.Length; ++i)
        {
            if (m_visPrefabs[i].tpe == tpe)
            {
                return m_visPrefabs[i].visualization;
            }
        }

        // Reached when no entry matches the current condition type.
        return null;

    }

    [System.Serializable]
    public class ConditionVisPrefab
    {
        public GameConditionBase.EConditionTpe tpe;
        public ConditionVisBase visualization;
    }
}
