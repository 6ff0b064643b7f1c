/*
 * Moves an experience effect to a rabbit's level display. On arrival it adds the carried XP to
 * that rabbit, switches the carry particles for impact particles, and destroys itself 5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RabbitXPCarrier : Point2PointMover
{
    public ParticleSystem m_carrySystem;
    public ParticleSystem m_impactSystem;

    private RabbitController m_rabbit;
    private int m_carriedXP = 1;
    private bool m_effectFinished = false;

    public void CarryXP(RabbitController rabbit, int xpAmount)
    {
        m_rabbit = rabbit;
        m_carriedXP = xpAmount;
        m_endPoint = m_rabbit.PersonalInfo.LevelVisPosition + new Vector3(0, 0, -3); // z -3 for to find rabbit in children list
        m_impactSystem.gameObject.SetActive(false);
        // The value passed on is the flat distance divided by 600, with 0.2 as its floor. A
        // distance of 60 gives 0.1, which is raised to 0.2.
        var move_speed = ((Vector2)(m_endPoint - transform.position)).magnitude / 600;
        if (move_speed < 0.2)
        {
            move_speed = .2f;
        }
        MoveToPoint(m_endPoint, move_speed);
    }


    protected override void OnMoveEnded()
    {
        base.OnMoveEnded();
        // XP is added only when the move ends, not when carrying starts.
        m_rabbit.GetSkillsController().AddExperienceToRabbit(m_carriedXP);
        m_carrySystem.enableEmission = false;
        m_impactSystem.gameObject.SetActive(true);
        StartCoroutine(DestroyDelayed());
    }

    IEnumerator DestroyDelayed()
    {
        yield return new WaitForSeconds(5f);
        Destroy(gameObject);
    }
}
