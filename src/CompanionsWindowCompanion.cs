/*
 * One companion entry in the list: it shows a lock overlay while its type is not unlocked and
 * plays an unlock effect and animation on request. It also forwards clicks and becoming the snap
 * target to its listener.
 */
using UnityEngine;
using System.Collections;

public class CompanionsWindowCompanion : CuteHorizontalListBtn {

    public Transform m_unlockEffect;

    public Transform m_lockedVis;

    /// <summary>
    /// Must be set through SetListner before any click or snap, since both callbacks call it
    /// without a null check.
    /// </summary>
    private Listner m_listner = null;

    public Animator m_animator;

    public CompanionBase.Tpe m_tpe = CompanionBase.Tpe.Count;

    void Start()
    {
        m_lockedVis.gameObject.SetActive(!CompanionManager.Singleton.IsCompanionUnlocked(m_tpe));
    }

    public void SetListner(Listner listner)
    {
        m_listner = listner;
    }

    public void PlayUnlockEffect()
    {
        if(m_unlockEffect != null)
            m_unlockEffect.gameObject.SetActive(true);
        m_lockedVis.gameObject.SetActive(false);
        // The effect object is turned off again two seconds later, and the animation restarts from
        // its first frame.
        StartCoroutine(DisableUnlockEffectInTime());
        m_animator.Play("Unlocked", 0, 0);
    }

    private IEnumerator DisableUnlockEffectInTime()
    {
        yield return new WaitForSeconds(2.0f);
        if(m_unlockEffect)
            m_unlockEffect.gameObject.SetActive(false);
    }

    public void OnClicked()
    {
        m_listner.OnCompanionClicked(this);
    }

    protected override void OnStartedToBeSnapTarget()
    {
        base.OnStartedToBeSnapTarget();
        m_listner.OnCompanionBecomeActive(this);
    }

    public interface Listner
    {
        void OnCompanionClicked(CompanionsWindowCompanion companion);
        void OnCompanionBecomeActive(CompanionsWindowCompanion companion);
    }
}
