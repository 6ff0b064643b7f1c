using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that fills toward the level's top star score; the score moves to a new value over a given
/// time.
/// </summary>
public class WallStreetProgressVis : MonoBehaviour
{
    public Image m_progressBar;

    float m_currScore = 0.0f;
    float m_endScore = 0.0f;
    float m_scoreChangeSpeed;

    public void SetScoreWithoutAnim(float score)
    {
        m_currScore = score;
        m_endScore = score;
    }

    public void AnimateTo(float score, float time)
    {
        m_endScore = score;
        m_scoreChangeSpeed = (m_endScore - m_currScore) / time;
    }

    void Update()
    {
        // Moves by the speed set in AnimateTo and stops on the target, from either side.
        if (m_currScore != m_endScore)
        {
            m_currScore += Time.deltaTime * m_scoreChangeSpeed;
            if ((m_scoreChangeSpeed > 0 && m_currScore > m_endScore) || (m_scoreChangeSpeed <= 0 && m_currScore < m_endScore))
                m_currScore = m_endScore;
        }

        int[] starScores = TDLevelManager.m_Singleton.m_lvl.StarScores;
        m_progressBar.fillAmount = Mathf.Clamp01(m_currScore / starScores[starScores.Length - 1]);
    }
}
