using UnityEngine;

/// <summary>
/// Shakes the board after a collection: the stronger the last taunt, the stronger the shake. The
/// board returns to its place when the shake ends.
/// </summary>
public class BoardShaker : MonoBehaviour
{
    public static BoardShaker m_Singleton;

    /// <summary>
    /// Shake size in world units: entry 0 with no taunt, entry i+1 after taunt i.
    /// </summary>
    public float[] m_shakeStrengths = new float[] { 0f };
    public float m_shakeTime = 0.3f;

    private float m_timeLeft;
    private float m_strength;
    private Vector3 m_restPosition;

    public bool IsShaking
    {
        get { return m_timeLeft > 0; }
    }

    void Awake()
    {
        m_Singleton = this;
        m_restPosition = transform.localPosition;
    }

    void OnDestroy()
    {
        m_Singleton = null;
    }

    public void AddShake(int idx)
    {
        // A negative taunt index means no taunt.
        m_strength = m_shakeStrengths[Mathf.Clamp(idx + 1, 0, m_shakeStrengths.Length - 1)];
        if (m_strength > 0)
            m_timeLeft = m_shakeTime;
    }

    void Update()
    {
        if (m_timeLeft <= 0)
            return;

        m_timeLeft -= Time.deltaTime;
        if (m_timeLeft <= 0)
        {
            transform.localPosition = m_restPosition;
            return;
        }

        // The shake fades out over its time.
        Vector2 offset = Random.insideUnitCircle * m_strength * (m_timeLeft / m_shakeTime);
        transform.localPosition = m_restPosition + new Vector3(offset.x, offset.y, 0f);
    }
}
