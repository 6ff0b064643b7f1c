/*
 * Shows the rocket's launch state on a panel: hidden at start, a locked countdown while the launch
 * is being prepared, an enabled button once the time is up, and a launched label after the press.
 * RocketManager drives it through Initialize, StartLaunchCountdown, UpdateLaunchTimer and one of
 * the two ready methods, and a press calls back into RocketManager.LaunchRocket.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RocketLaunchPanel : MonoBehaviour
{
    [SerializeField]
    Sprite m_lunchedText;
    [SerializeField]
    Sprite m_readyText;
    [SerializeField]
    Sprite m_lockedText;
    [SerializeField]
    Image m_buttonDescription;
    [SerializeField]
    Button m_launchButton;
    [SerializeField]
    Image m_launchButtonGlow;
    [SerializeField]
    Text m_launchCountdown;
    [SerializeField]
    Transform m_launchCountdownPanel;
    [SerializeField]
    Animator m_rocketLaunchPanelAnimator;
    [SerializeField]
    Animator m_rocketLaunchCountdownAnimator;

    /// <summary>
    /// Only OnRocketLaunchReady and OnRocketLaunchReadyLoad set this, so OnRocketLaunchPressed does
    /// nothing before the launch is ready.
    /// </summary>
    bool readyToLunch;

    /// <summary>
    /// Shows the Hours, Minutes and Seconds components, each padded to two digits, so 1 h 5 min 9 s
    /// becomes "01 : 05 : 09".
    /// </summary>
    public void UpdateLaunchTimer(System.TimeSpan timeToLaunchReady)
    {
        m_launchCountdown.text = timeToLaunchReady.Hours.ToString().PadLeft(2, '0') + " : "
                               + timeToLaunchReady.Minutes.ToString().PadLeft(2, '0') + " : "
                               + timeToLaunchReady.Seconds.ToString().PadLeft(2, '0');
    }

    public void Initialize()
    {
        m_launchButtonGlow.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void StartLaunchCountdown(System.TimeSpan timeToLaunchReady)
    {
        gameObject.SetActive(true);
        m_launchButtonGlow.gameObject.SetActive(false);
        m_launchButton.interactable = false;
        m_buttonDescription.sprite = m_lockedText;
        UpdateLaunchTimer(timeToLaunchReady);
    }

    public void OnRocketLaunchReady()
    {
        m_buttonDescription.sprite = m_readyText;
        UpdateLaunchTimer(System.TimeSpan.Zero);
        m_launchButtonGlow.gameObject.SetActive(true);
        m_launchButton.interactable = true;
        // The animator trigger slides the countdown up, and the coroutine hides it one second
        // later.
        StartCoroutine(CoundtownSlideAnimation());
        readyToLunch = true;
    }

    IEnumerator CoundtownSlideAnimation()
    {
        m_rocketLaunchCountdownAnimator.SetTrigger("SlideToTop");
        yield return new WaitForSeconds(1f);
        m_launchCountdownPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reaches the same end state as OnRocketLaunchReady after a save is loaded. It hides the
    /// countdown at once instead of sliding it away, and it reactivates the panel that Initialize
    /// hid.
    /// </summary>
    public void OnRocketLaunchReadyLoad()
    {
        gameObject.SetActive(true);
        m_buttonDescription.sprite = m_readyText;
        UpdateLaunchTimer(System.TimeSpan.Zero);
        m_launchButtonGlow.gameObject.SetActive(true);
        m_launchButton.interactable = true;
        m_launchCountdownPanel.gameObject.SetActive(false);
        readyToLunch = true;
    }

    public void OnRocketLaunchPressed()
    {
        if (readyToLunch)
        {
            PlayerAnalyticsManager.Singleton.OnRocketLaunch();
            m_launchButton.interactable = false;
            m_rocketLaunchPanelAnimator.SetTrigger("SlidBot");
            // LaunchRocket saves the Launched state, so a reload shows the rocket as already gone.
            RocketManager.Singleton.LaunchRocket();
            m_buttonDescription.sprite = m_lunchedText;
        }
    }
}
