/*
 * Shows a minigame's countdown and score. Initialize sets the time limit and the double-bonus
 * threshold, clears the warning and bonus flags and stores the timer text colour. After that
 * SetTimeVisual is fed the remaining seconds each frame, SetPointsVisual gets the score, and
 * SetNoTimeLeft runs at timeout. The warning and bonus states each turn on once and stay on until
 * the next Initialize.
 */
using UnityEngine;
using UnityEngine.UI;

// Hud For Minigames, Timer and Points
public class MinigameHud : MonoBehaviour
{
    [SerializeField] private Text m_timerText;
    [SerializeField] private Text m_pointsText;

    [SerializeField] private Image m_timeFill;
    [SerializeField] private Image m_rabbitDoubleBonusFill;
    [SerializeField] private Image m_rabbitBonusAchieved;
    [SerializeField] private AlphaAndScaleAnim m_scaleAnim;
    [SerializeField] private float m_warningTime = 5f;
    [SerializeField] private SharedSoundsManager.ESounds m_soundCountdown = SharedSoundsManager.ESounds.MinigameTimeCountdown;
    private Color m_baseColor;

    // Data
    private float m_maxTime;
    private int m_pointsForDoubleRabbitBonus;
    private bool m_bonusachieved;
    private bool m_warningStarted;

    public void Initialize(float maxTime, int pointsForDoubleRabbitBonus)
    {
        m_timerText.gameObject.SetActive(true);
        m_maxTime = maxTime;
        m_pointsForDoubleRabbitBonus = pointsForDoubleRabbitBonus;
        m_rabbitBonusAchieved.gameObject.SetActive(false);
        m_bonusachieved = false;
        m_warningStarted = false;

        // The colour is captured before a warning can turn the text red, so that SetNoTimeLeft can
        // restore it.
        m_baseColor = m_timerText.color;

        m_scaleAnim.enabled = false;

        // Visual
        SetPointsVisual(0);
        SetTimeVisual(maxTime);
    }

    // Texts
    public void SetTimeVisual(float timeLeftToEnd)
    {
        // Rounds up, so 4.2 s left shows "5". The fill is a fraction of the limit: 5 s left of 20
        // gives 0.25.
        m_timerText.text = Mathf.CeilToInt(timeLeftToEnd).ToString();
        m_timeFill.fillAmount = timeLeftToEnd / m_maxTime;

        // The flag stops the sound, the red colour and the scale animation from being triggered
        // again on every later frame below the warning time.
        if (timeLeftToEnd < m_warningTime && !m_warningStarted)
        {
            // Audio warning countdown;
            m_warningStarted = true;
            if (m_soundCountdown != SharedSoundsManager.ESounds.None)
            {
                SharedSoundsManager.Singleton.PlaySound(m_soundCountdown, 0, false);
            }
            // Text visual warning countdown;
            m_timerText.color = Color.red;
            m_scaleAnim.enabled = true;
        }
    }

    public void SetNoTimeLeft()
    {
        m_timerText.color = m_baseColor;
        m_timerText.gameObject.SetActive(false);
        m_scaleAnim.enabled = false;
    }

    // Texts
    public void SetPointsVisual(int points)
    {
        m_pointsText.text = points.ToString();
        // Once the bonus is reached the bar stays full, and later calls only update the number.
        if (m_bonusachieved)
        {
            return;
        }


        // With a threshold of 10, 3 points fill 0.3 of the bar. With a threshold of 0, even the 0
        // points from Initialize count as achieved.
        if (points < m_pointsForDoubleRabbitBonus)
        {
            m_rabbitDoubleBonusFill.fillAmount = (float)points / (float)m_pointsForDoubleRabbitBonus;
        }
        else
        {
            m_rabbitDoubleBonusFill.fillAmount = 1f;
            m_rabbitBonusAchieved.gameObject.SetActive(true);
            m_bonusachieved = true;
        }
    }
}
