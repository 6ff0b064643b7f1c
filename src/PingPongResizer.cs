using UnityEngine;

/// <summary>
/// Pulses the object's size between its own and m_maxScale times it, from Enable until Disable.
/// </summary>
public class PingPongResizer : MonoBehaviour
{
    public float m_maxScale = 1.1f;
    /// <summary>
    /// Seconds from normal size to the largest and again from there back.
    /// </summary>
    public float m_halfPeriod = 0.5f;

    private bool m_running;
    private float m_time;
    private Vector3 m_baseScale;

    void Awake()
    {
        m_baseScale = transform.localScale;
    }

    /// <summary>
    /// Goes on from where the pulse stood.
    /// </summary>
    public void Enable()
    {
        m_running = true;
    }

    /// <summary>
    /// Stops and gives the object back its own size.
    /// </summary>
    public void Disable()
    {
        m_running = false;
        transform.localScale = m_baseScale;
    }

    public void EnableAndRestart()
    {
        m_time = 0;
        transform.localScale = m_baseScale;
        m_running = true;
    }

    void Update()
    {
        if (!m_running)
            return;

        m_time += Time.deltaTime;
        transform.localScale = m_baseScale * Mathf.Lerp(1f, m_maxScale, Mathf.PingPong(m_time / m_halfPeriod, 1f));
    }
}
