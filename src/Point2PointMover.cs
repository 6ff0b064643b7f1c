/*
 * Moves an object from its current position to a target over a set time, shaped by an animation
 * curve and optionally scaled uniformly. Awake disables it, so it runs only after MoveToPoint
 * enables it. When the time is up it disables itself, calls OnMoveEnded for subclasses, and then
 * calls the listener.
 */
using UnityEngine;

public class Point2PointMover : MonoBehaviour 
{
    #region Public members

    public interface Listner
    {
        void OnP2PMoveEnded(Point2PointMover mover);
    }

    public Vector3 m_startPoint = Vector3.left;
    public Vector3 m_endPoint = Vector3.left;
    public float m_effectTime = 1;
    public AnimationCurve m_moveCurve;
    public float m_currTime;
    public bool m_animateSize = false;
    public float m_endSize = 1;

    #endregion

    #region Private members

    protected Listner m_listner = null;
    private float m_startSize = 1;

    #endregion

    #region Unity Events

    // Use this for initialization
    void Awake () 
    {
        enabled = false;
    }

    #endregion

    #region Public Methods

    public void MoveToPoint(Vector3 endPoint, float moveTime, Listner listner = null)
    {
        m_currTime = 0;
        m_startPoint = transform.position;
        m_endPoint = endPoint;
        m_effectTime = moveTime;
        m_listner = listner;
        enabled = true;

        if(m_animateSize)
            m_startSize = transform.localScale.x;
    }


    #endregion

    #region Protected Methods

    protected virtual void Update()
    {
        m_currTime += Time.deltaTime;
        float effectNormalizedTime = m_currTime / m_effectTime;
        bool callEnded = false;
        // The comparison is strict, so the move ends on the first frame whose elapsed time passes
        // m_effectTime, snapping to the curve's value at 1. A move time of 0 ends on the first
        // frame.
        if (m_currTime > m_effectTime)
        {
            callEnded = true;
            effectNormalizedTime = 1;
        }

        // Example: a time of 0.5 with 0.25 elapsed evaluates the curve at 0.5. The curve's value,
        // not the elapsed fraction, is the lerp factor.
        float moveCurveVal = m_moveCurve.Evaluate(effectNormalizedTime);
        Vector3 currPos = Vector3.Lerp(m_startPoint, m_endPoint, moveCurveVal);
        transform.position = currPos;

        if (m_animateSize)
        {
            float size = Mathf.Lerp(m_startSize, m_endSize, moveCurveVal);
            transform.localScale = new Vector3(size, size, size);
        }

        if (callEnded)
        {
            enabled = false;
            OnMoveEnded();
            if(m_listner != null)
                m_listner.OnP2PMoveEnded(this);
        }
    }

    protected virtual void OnMoveEnded()
    {

    }

    #endregion
}
