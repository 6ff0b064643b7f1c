/*
 * Plays one animator state, given by path on layer 0, and tells a listener when it ends. It ends
 * either when the state's normalized time reaches 1, or when the animator has left the state after
 * being in it. The component is enabled only while it waits, so Update costs nothing at other
 * times.
 */
using UnityEngine;

public class SingleAnimPlayer : MonoBehaviour
{
    public interface Listner
    {
        void OnAnimationEnded(SingleAnimPlayer player);
    }

    Animator m_animator;

    int m_currAnimNameHash;
    Listner m_listner;

    bool m_animStarted;
    bool m_awoken;

    float m_startAnimatorSpeed = 1.0f;

    void Awake()
    {
        // Guard so a repeated Awake call does nothing and does not record an already changed speed
        // as the original.
        if (m_awoken) { return; }
        m_awoken = true;

        enabled = false;
        // Searches inactive children too, and uses the first animator found.
        Animator[] animators = gameObject.GetComponentsInChildren<Animator>(true);
        if (animators.Length > 0)
        {
            m_animator = animators[0];
        }

        // The original speed is kept so that per-call speed factors scale from it.
        m_startAnimatorSpeed = m_animator.speed;
    }

    public void PlayAnimation(string animFullPath, Listner listner)
    {
        PlayAnimation(animFullPath, 1,listner);
    }

    public void PlayAnimation(string animFullPath, float speed, Listner listner)
    {
        m_listner = listner;
        m_animator.Play(animFullPath, 0, 0);
        // Compared with fullPathHash, so animFullPath must be the layer-qualified state path for a
        // match. Otherwise the state is never recognised and no end is reported.
        m_currAnimNameHash = Animator.StringToHash(animFullPath);
        enabled = true;
        // Reset so that being outside the state before the new one begins is not read as the end.
        m_animStarted = false;
        m_animator.speed = m_startAnimatorSpeed*speed;
    }

    void Update()
    {
        bool ended = false;
        var state = m_animator.GetCurrentAnimatorStateInfo(0);
        if (state.fullPathHash == m_currAnimNameHash)
        {
            m_animStarted = true;
            if (state.normalizedTime >= 1)
            {
                ended = true;
            }
        }
        else if (m_animStarted)
        {
            ended = true;
        }

        if (ended)
        {
            m_animator.speed = 1.0f;
            enabled = false;
            // The speed is restored before the listener runs, so a PlayAnimation called from the
            // callback starts from the original speed.
            m_animator.speed = m_startAnimatorSpeed;    //restore the speed to original, so that it starts normrla for next animation
            if (m_listner != null)
            {
                m_listner.OnAnimationEnded(this);
            }
        }

    }
}
