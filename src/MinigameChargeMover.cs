/*
 * Scales the object along m_sizeCurve as it moves between two points, and spawns a glow child at
 * its own centre once the move ends.
 */
using UnityEngine;

public class MinigameChargeMover : Point2PointMover
{
    public AnimationCurve m_sizeCurve;
    public Transform m_glowPrefab;

    // Use this for initialization
    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();

        // Normalised progress is held at 1 after the effect time, so the curve is never sampled
        // past its end; e.g. 1.5 s of a 1 s effect samples the curve at 1.
        float normTime = m_currTime / m_effectTime;
        if (m_currTime > m_effectTime)
        {
            normTime = 1;
        }

        float curveValue = m_sizeCurve.Evaluate(normTime);
        Vector3 size = new Vector3(curveValue, curveValue, curveValue);
        transform.localScale = size;
    }

    protected override void OnMoveEnded()
    {
        base.OnMoveEnded();
        Transform trans = Instantiate<Transform>(m_glowPrefab, transform);
        trans.localPosition = Vector3.zero;
    }
}
