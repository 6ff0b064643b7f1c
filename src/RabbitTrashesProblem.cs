/*
 * Trash problem solved by holding a touch; it only hands its configured fill speed to the
 * TouchHold component at Start.
 */
using UnityEngine;

public class RabbitTrashesProblem : RabbitProblem
{
    [SerializeField]
    private TouchHold m_touchHoldScript;
    [SerializeField]
    private float m_fillSpeed = 3f;

    private void Start()
    {
        m_touchHoldScript.SetFillSpeed(m_fillSpeed);
    }
}
