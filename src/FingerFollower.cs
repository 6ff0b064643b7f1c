using UnityEngine;

/// <summary>
/// Follows one finger from the touches: the first that goes down while none is followed, until it
/// lifts. Subclasses override the OnFinger hooks; the base ones tell the listener.
/// </summary>
public class FingerFollower : MonoBehaviour
{
    private const int c_noFinger = -1;

    private int m_fingerId = c_noFinger;
    private Vector2 m_lastPosition;
    private FingerFollower_listner m_listner;

    public virtual void Awake()
    {
        m_fingerId = c_noFinger;
    }

    public virtual void Start()
    {
    }

    public void SetListner(FingerFollower_listner listner)
    {
        m_listner = listner;
    }

    /// <summary>
    /// LateUpdate, so subclasses keep their own Update for what the finger set moving.
    /// </summary>
    void LateUpdate()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);

            if (m_fingerId == c_noFinger)
            {
                if (touch.phase != TouchPhase.Began)
                    continue;

                m_fingerId = touch.fingerId;
                m_lastPosition = touch.position;
                OnFingerDown(touch.position);
                continue;
            }

            if (touch.fingerId != m_fingerId)
                continue;

            if (touch.phase == TouchPhase.Moved)
            {
                Vector2 movedBy = touch.position - m_lastPosition;
                m_lastPosition = touch.position;
                OnFingerMoved(movedBy, touch.position);
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                m_fingerId = c_noFinger;
                OnFingerUp();
            }
        }
    }

    protected virtual void OnFingerDown(Vector2 position)
    {
        if (m_listner != null)
            m_listner.OnFingerDown(position);
    }

    protected virtual void OnFingerMoved(Vector2 moved_by, Vector2 curr_pos)
    {
        if (m_listner != null)
            m_listner.OnFingerMoved(moved_by, curr_pos);
    }

    protected virtual void OnFingerUp()
    {
        if (m_listner != null)
            m_listner.OnFingerUp();
    }
}
