using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a series of cutscene images one at a time, on a timer or by tap. The last image appears
/// only after a tap. A further tap fades the last image and the background, starts the tutorial if
/// needed and closes the window. Initialize must run first to hide the images and set the timer.
/// </summary>
public class CutSceenView : UIWindow {

    private int m_currentScreen = -1;
    [SerializeField] private Image[] m_screens;
    [SerializeField] private Image m_background;
    [SerializeField] private Text m_tapToContinueText;
    public float m_timeBeetweenScreens = 5f;
    public float m_timeToFirstAnimationStart = 1f;

    private Color m_color;
    private float m_timer;
    private Coroutine m_endCoroutine;
    public AnimationCurve m_animAlphaCurve;
    public float m_buildAnimationUpscaleDownscaleTimeMultiplayer = 1f;

    public void Initialize()
    {
        gameObject.SetActive(true);
        m_tapToContinueText.gameObject.SetActive(false);
        UIManager.Singleton.HideResourceAndButtons();
        m_timer = Time.time;
        foreach (var screen in m_screens)
        {
            screen.gameObject.SetActive(false);
        }
        // The timer is set back so the first image appears after m_timeToFirstAnimationStart
        // rather than a full interval. With 5 and 1 the timer is now minus 4, so it fires after
        // about 1 s.
        m_timer = Time.time - m_timeBeetweenScreens + m_timeToFirstAnimationStart;
    }

    private void Update()
    {
        if(Time.time - m_timer > m_timeBeetweenScreens)
        {
            ShowNextScreen();
        }
    }

    private void ShowNextScreen(bool afterTap = false)
    {
        m_timer = Time.time;
        ++m_currentScreen;
        // Every image but the last comes from the timer, and the second-to-last also shows the tap
        // prompt. With 4 images, indexes 0 to 2 come from the timer.
        if (m_currentScreen < m_screens.Length - 1)
        {
            m_screens[m_currentScreen].gameObject.SetActive(true);

            if (m_currentScreen == m_screens.Length - 2)
            {
                m_tapToContinueText.gameObject.SetActive(true);
            }
        }
        else if (m_currentScreen == m_screens.Length - 1)
        {          
            if (afterTap)
            {
                m_screens[m_currentScreen].gameObject.SetActive(true);
                m_tapToContinueText.gameObject.SetActive(false);
            }
            else
            {
                // A timer tick that reaches the last index steps back. The last image waits for a
                // tap, and the timer keeps rechecking each interval.
                --m_currentScreen;
            }
        }
        else if (m_endCoroutine == null)
        {
            // A press past the last screen starts the fade, once: later taps and timer ticks land
            // here too and leave the running fade alone.
            m_endCoroutine = StartCoroutine(EndAlphaAnimation());
        }
    }

    private IEnumerator EndAlphaAnimation()
    {
        // All images but the last are hidden, so only the last image and the background fade.
        for (int i = 0; i < m_screens.Length - 1; i++)
        {
            m_screens[i].gameObject.SetActive(false);
        }

        float timeOfStart = Time.time;
        float currTime = 0f;
        // The fade lasts until the alpha curve's last key.
        float totalAnimTime = m_animAlphaCurve.keys[m_animAlphaCurve.keys.Length - 1].time;
        while (currTime < totalAnimTime)
        {
            float timeDelta = Time.deltaTime;
            currTime += m_buildAnimationUpscaleDownscaleTimeMultiplayer * timeDelta;
            SetAplhaForAnimation(currTime);
            yield return null;
        }
        // Alpha is pinned to the end value before the tutorial check and closing.
        SetAplhaForAnimation(totalAnimTime);
        MomTutorialManager.Singleton.StartTutorialIfNeeded();
        OnCloseClicked();
    }

    public void SetAplhaForAnimation(float currTime)
    {
        // One curve value drives both the last image and the background, so they fade together.
        m_color = m_screens[m_screens.Length - 1].color;
        m_color.a = m_animAlphaCurve.Evaluate(currTime);
        m_screens[m_screens.Length - 1].color = m_color;

        m_color = m_background.color;
        m_color.a = m_animAlphaCurve.Evaluate(currTime);
        m_background.color = m_color;
    }

    public void OnScreenClicked()
    {
        ShowNextScreen(true);
    }
}
