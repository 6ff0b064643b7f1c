/*
 * Flies a particle effect to a ball that may be moving. On arrival it adds the carried combo to
 * the ball's ComboMul, shows an impact effect, stays on the ball and destroys itself 5 seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class MultiplierCarrier : Point2PointMover 
{
    private GameBall m_ball = null;
    public ParticleSystem m_carrySystem;
    public ParticleSystem m_impactSystem;
    private bool m_effectFinished = false;
    private int m_carriedCombo = 1;

    public void CarryMultiplier(GameBall endBall, int combo)
    {
        CarryMultiplier(endBall, combo, null);
    }

    public void CarryMultiplier(GameBall endBall, int combo, Point2PointMover.Listner listner)
    {
        m_impactSystem.gameObject.SetActive(false);
        float mag = ((Vector2)(endBall.transform.position - transform.position)).magnitude;
        // The duration is the 2D distance divided by 600, with a floor of 0.2 seconds. A distance
        // of 300 takes 0.5 seconds, and a distance of 60 takes 0.2.
        float time = mag/600;
        if (time < 0.2f)
            time = 0.2f;

        m_carriedCombo = combo;
        m_ball = endBall;
        MoveToPoint(endBall.transform.position, time, listner);
        m_carrySystem.startColor = endBall.m_uiBallColor;
        m_impactSystem.startColor = endBall.m_uiBallColor;
    }

    /// <summary>
    /// Before arrival, the end point is refreshed every frame so the base move follows the ball.
    /// After arrival, the carrier sticks to the ball until the ball is gone.
    /// </summary>
    protected override void Update()
    {
        if (m_effectFinished)
        {
            if (m_ball != null)
                transform.position = m_ball.transform.position;
        }
        else
        {
            m_endPoint = m_ball.transform.position;
            base.Update();
        }
    }

    protected override void OnMoveEnded()
    {
        base.OnMoveEnded();

        m_ball.ComboMul += m_carriedCombo;
        m_carrySystem.enableEmission = false;
        m_impactSystem.gameObject.SetActive(true);
        // Kept updating, so the carrier and its impact follow the ball until destroyed.
        m_effectFinished = true;
        // The base Update disables this component just before calling OnMoveEnded, so it is
        // enabled again here.
        enabled = true;

        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.BallMultiplayerCarryStarted, 5, true);
        StartCoroutine(DestroyDelayed());
    }

    IEnumerator DestroyDelayed()
    {
        yield return new WaitForSeconds(5);
        Object.Destroy(gameObject);
    }
}
