using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that pulses its size while it is prompted for interaction, to draw the player to it.
/// </summary>
public class AnimatedButton : Button
{
    public float m_promptedMaxScale = 1.1f;
    /// <summary>
    /// Seconds from normal size to the largest and again from there back.
    /// </summary>
    public float m_promptedPulseTime = 0.5f;

    private bool m_prompted;
    private float m_promptedTime;
    private Vector3 m_baseScale;

    void Awake()
    {
        m_baseScale = transform.localScale;
    }

    public void SetPrompedForInteractionState(bool prompted)
    {
        m_prompted = prompted;
        m_promptedTime = 0;
        transform.localScale = m_baseScale;
    }

    void Update()
    {
        if (!m_prompted)
            return;

        m_promptedTime += Time.deltaTime;
        transform.localScale = m_baseScale * Mathf.Lerp(1f, m_promptedMaxScale, Mathf.PingPong(m_promptedTime / m_promptedPulseTime, 1f));
    }
}
