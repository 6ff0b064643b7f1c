using UnityEngine;

/// <summary>
/// Moves the object along a circular arc around a centre point in the XY plane, keeping its z.
/// </summary>
public class RotateAroundAnim : MonoBehaviour
{
    public interface Listner
    {
        void OnRotateAnimFinished();
    }

    private bool m_rotating;
    private Vector3 m_startPos;
    private Vector2 m_center;
    private float m_angle;
    private float m_time;
    private float m_elapsed;
    private Listner m_listner;

    /// <summary>
    /// Angle in degrees, counter-clockwise when positive; time in seconds.
    /// </summary>
    public void RotateAround(float angle, Vector2 center, float time, Listner listner)
    {
        m_startPos = transform.position;
        m_center = center;
        m_angle = angle;
        m_time = time;
        m_elapsed = 0f;
        m_listner = listner;
        m_rotating = true;
    }

    /// <summary>
    /// Jumps to the end of a running rotation without telling the listener.
    /// </summary>
    public void FinishRotation()
    {
        if (!m_rotating)
            return;

        m_rotating = false;
        SetRotatedBy(m_angle);
    }

    void Update()
    {
        if (!m_rotating)
            return;

        m_elapsed += Time.deltaTime;
        if (m_elapsed < m_time)
        {
            SetRotatedBy(m_angle * m_elapsed / m_time);
            return;
        }

        m_rotating = false;
        SetRotatedBy(m_angle);
        if (m_listner != null)
            m_listner.OnRotateAnimFinished();
    }

    private void SetRotatedBy(float angle)
    {
        Vector3 offset = new Vector3(m_startPos.x - m_center.x, m_startPos.y - m_center.y, 0f);
        Vector3 rotated = Quaternion.AngleAxis(angle, Vector3.forward) * offset;
        transform.position = new Vector3(m_center.x + rotated.x, m_center.y + rotated.y, m_startPos.z);
    }
}
