using UnityEngine;

/// <summary>
/// Sits on a rabbit's visual prefab and plays the Animator state named after the rabbit's state
/// (ReadyToWork, Working, WorkDone, Tired).
/// </summary>
public class RabbitVisController : MonoBehaviour
{
    [SerializeField]
    private Animator m_animator;

    public Animator Animator
    {
        get { return m_animator; }
    }

    public void ChangeState(RabbitController.RabbitState rabbitState)
    {
        m_animator.Play(rabbitState.ToString());
    }
}
