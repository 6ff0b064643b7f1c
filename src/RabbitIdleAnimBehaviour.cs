/*
 * Animator state behaviour that sets the sleeping flag from recent ball touches on each update and
 * picks a random integer parameter when the state machine is exited.
 */
using UnityEngine;

public class RabbitIdleAnimBehaviour : StateMachineBehaviour
{
    public string m_animParamName;
    public Vector2 m_idleConRange = new Vector2();

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("isRabbitSleeping", !GameBoard.Singleton.WasTheBallTouchedRecently);
    }

    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
    }

    override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        // The integer Random.Range excludes its maximum, so a range of (0, 3) yields 0, 1 or 2.
        animator.SetInteger(m_animParamName, Random.Range((int)m_idleConRange.x, (int)m_idleConRange.y));
    }
}
