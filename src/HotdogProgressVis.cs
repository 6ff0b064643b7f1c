/*
 * Moves a fill bar toward a target score over time and splits the bar into equal steps, with one
 * indicator object placed at the end of each step. Start reads the maximum score from the level's
 * last star score and the step count from ExtraInfoManagerBase.Singleton.ResourceSteps, then
 * builds the indicators. Callers set a target with AnimateTo or jump with SetScoreWithoutAnim.
 * Each frame Update advances the score, and each time the step index changes it activates that
 * step's indicator and plays the next carrot animation. It plays all remaining carrot animations
 * once, when the last step is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class HotdogProgressVis : MonoBehaviour
{
    float m_currScore = 0.0f;
    float m_endScore = 0.0f;
    float m_maxScore;
    float m_scoreChangeSpeed;

    public CarrotdogAnimControler m_carrotdogAnimControler;
    public Image m_progressBar;
    public GameObject m_regularThresholdIndicator;
    public GameObject m_bigThresholdIndicator;

    public Transform start;
    public Transform end;

    bool m_isFinished = false;

    int m_currThreshold = 0;
    int m_carrotdogSteps = 5;
    /// <summary>
    /// Fixed capacity of 15, so InitiateThresholdIndicators needs the step count to be at most 15.
    /// </summary>
    GameObject[] m_threshlodIndicators = new GameObject[15];

    private int Threshold
    {
        get
        {
            // At or past the maximum this returns the step count directly, so the last step is
            // always reachable even if the division rounds below it.
            if (m_currScore >= m_maxScore)
                return m_carrotdogSteps;

            // Example: max 1000 with 5 steps gives a step width of 200, so a score of 450 gives
            // floor(2.25) = 2.
            return Mathf.FloorToInt(m_currScore / (m_maxScore / m_carrotdogSteps));
        }
    }

    private float FillAmount
    {
        get
        {
            if (m_currScore >= m_maxScore)
                return 1.0f;

            return m_currScore / m_maxScore;
        }
    }

    void Start()
    {
        m_maxScore = TDLevelManager.m_Singleton.m_lvl.StarScores[TDLevelManager.m_Singleton.m_lvl.StarScores.Length - 1];
        m_carrotdogSteps = ExtraInfoManagerBase.Singleton.ResourceSteps;
        InitiateThresholdIndicators();
    }

    // Update is called once per frame
    void Update()
    {
        // The score only moves upward. It can pass m_endScore by at most one frame's increment and
        // is not clamped back, while FillAmount still caps the bar at 1.
        if (m_currScore < m_endScore)
        {
            m_currScore += Time.deltaTime * m_scoreChangeSpeed;
        }

        m_progressBar.fillAmount = FillAmount;

        if (m_currThreshold != Threshold)
        {
            m_currThreshold = Threshold;
            WhenBarPassesThreshold(m_currThreshold);
        }

        // m_isFinished makes the final animation run only once, even though the step index stays
        // at the last step on later frames.
        if (m_currThreshold == m_carrotdogSteps && !m_isFinished)
        {
            WhenLastBarIsFilled();
        }
    }

    public void AnimateTo(float endScore, float scoreChangeTime = 1.0f)
    {
        m_endScore = endScore;
        // The speed covers the remaining distance from the currently shown score. Example: from
        // 200 to 700 over 1 s gives 500 per second. A target below the current score gives a
        // negative speed, but Update only advances while below the target, so the bar does not
        // move down.
        m_scoreChangeSpeed = (m_endScore - m_currScore) / scoreChangeTime; 
    }

    /// <summary>
    /// Only the shown score changes. If m_endScore is still higher, Update keeps animating toward
    /// it.
    /// </summary>
    public void SetScoreWithoutAnim(float score)
    {
        m_currScore = score;
    }

    void WhenBarPassesThreshold(int threshold)
    {
        if (m_carrotdogAnimControler != null)
        {
            m_carrotdogAnimControler.PlayNextCarrotAnim();
        }
        // Step numbers start at 1 while indicators are stored from index 0, so step n activates
        // indicator n-1.
        m_threshlodIndicators[threshold - 1].GetComponent<ThresholdIndicator>().ActivateThreshold();
    }

    void WhenLastBarIsFilled()
    {
        m_isFinished = true;
        if (m_carrotdogAnimControler != null)
        {
            m_carrotdogAnimControler.PlayAllNextCarrotAnims();
        }
    }

    void InitiateThresholdIndicators()
    {
        // Example: start at x 0 and end at x 500 with 5 steps gives a spacing of 100. Indicators
        // sit at 100, 200 … 500 because of the (i+1), so the last one lands on the end point.
        var distance = (end.localPosition - start.localPosition) / m_carrotdogSteps;
        for (int i = 0; i < m_carrotdogSteps; i++)
        {

            // Every step but the last uses the regular prefab, and the last uses the big one.
            if (i < m_carrotdogSteps-1)
            {
                m_threshlodIndicators[i] = Instantiate(m_regularThresholdIndicator, m_progressBar.transform);                
            }
            else
            {
                m_threshlodIndicators[i] = Instantiate(m_bigThresholdIndicator, m_progressBar.transform);
            }

            m_threshlodIndicators[i].transform.localPosition = start.localPosition + distance*(i+1);
            m_threshlodIndicators[i].transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
