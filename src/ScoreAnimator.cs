/*
 * Counts a score text from a start value to an end value at a steady rate, and uses the
 * component's enabled flag as its "animating" state. Update runs only while enabled: it advances
 * the value, stops at the end value, writes the whole number to the text and passes it to every
 * registered listener each frame. AnimateFromTo can also tint the text and outline with a ball
 * type's UI colours.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScoreAnimator : MonoBehaviour
{
    public interface ScoreListner
    {
        void OnScoreChanged(int newScore);
    }

    Text m_scoreText;
    public Outline m_outline;

    float m_currScore;
    float m_scoreChangeSpeed;
    int m_endScore;

    public float m_defaultAnimLength = 0.5f;

    List<ScoreListner> m_listners = new List<ScoreListner>(1);

    Color m_initialScoreColor = Color.white;
    Color m_initialOutlineColor = Color.white;

    /// <summary>
    /// True while an animation runs, because Update disables the component when it reaches the end
    /// value.
    /// </summary>
    public bool IsAnimating
    {
        get
        {
            return enabled;
        }
    }

    public float DisplayedScore
    {
        get
        {
            return m_currScore;
        }
    }

    void Awake()
    {
        m_scoreText = GetComponent<Text>();
        // Disabled so Update does not run until AnimateFromTo starts an animation.
        this.enabled = false;
        m_initialScoreColor = m_scoreText.color;
        if (m_outline != null)
        {
            m_initialOutlineColor = m_outline.effectColor;
        }
    }

    public void AddScoreListner(ScoreListner listner)
    {
        m_listners.Add(listner);
    }

    /// <summary>
    /// m_currScore is not changed, so DisplayedScore keeps the last animated value, and listeners
    /// are not notified.
    /// </summary>
    public void SetScoreNoAnim(int score)
    {
        m_scoreText.text = score.ToString();
        // Stops a running animation, which would write its old value over this one.
        this.enabled = false;
    }

    public void AnimateFromTo(int startScore, int endScore, GameBall.Tpe forBall = GameBall.Tpe.Count)
    {
        AnimateFromTo(startScore, endScore, m_defaultAnimLength, forBall);
    }
    
    public void AnimateFromTo(int startScore, int endScore, float animLength, GameBall.Tpe forBall = GameBall.Tpe.Count)
    {
        m_currScore = startScore;
        m_endScore = endScore;
        // Example: 100 → 300 over 0.5 s gives 400 per second. Rates below 10 are raised to 10: 0 →
        // 3 over 0.5 s gives 6, which becomes 10. Equal scores give 0, and Mathf.Sign(0) is 1, so
        // the speed is 10 and the first Update stops at once.
        m_scoreChangeSpeed = (endScore - startScore) / animLength;
        if (Mathf.Abs(m_scoreChangeSpeed) < 10) { m_scoreChangeSpeed = 10*Mathf.Sign(m_scoreChangeSpeed);}

        m_scoreText.text = m_currScore.ToString();
        this.enabled = true;

        // Count is the default for no ball, which restores the colours captured in Awake.
        if (forBall == GameBall.Tpe.Count)
        {
            m_scoreText.color = m_initialScoreColor;
            if (m_outline != null)
            {
                m_outline.effectColor = m_initialOutlineColor;
            }
        }
        else
        {
            var prefab = GameBoard.Singleton.GetBallPrefab(forBall);
            m_scoreText.color = prefab.m_uiTextBallColor;
            if (m_outline != null)
            {
                m_outline.effectColor= prefab.m_uiOutlineBallColor;
            }
        }
    }

    void Update()
    {
        m_currScore += Time.deltaTime * m_scoreChangeSpeed;
        // && binds tighter than ||, so each direction checks whether it has reached or passed the
        // end, and the value is clamped to it.
        if (m_scoreChangeSpeed < 0 && m_currScore <= m_endScore || m_scoreChangeSpeed > 0 && m_currScore >= m_endScore)
        {
            m_currScore = m_endScore;
            this.enabled = false;
        }

        // The cast truncates toward zero for the display and the listeners.
        m_scoreText.text = ((int)m_currScore).ToString();

        // Listeners also get the final value on the frame the animation stops, because disabling
        // does not end this frame's Update.
        for (int i = 0; i < m_listners.Count; ++i)
        {
            m_listners[i].OnScoreChanged((int)m_currScore);
        }        
    }
}
