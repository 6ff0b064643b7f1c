/*
 * Drives a row of carrot animators and one rabbit animator. A shared counter marks the next
 * carrot: PlayNextCarrotAnim triggers one carrot at a time, and PlayAllNextCarrotAnims triggers
 * every remaining carrot and sends the rabbit to its finish trigger. After that the counter sits
 * at the end, so later next-carrot calls return without doing anything.
 */
using System.Collections;
// Carrot animation contoller
using UnityEngine;

public class CarrotdogAnimControler : MonoBehaviour
{
    public Animator [] m_carrotAnim; 
    public Animator    m_rabbitAnim;
    /// <summary>
    /// This is the wait in seconds before each remaining carrot falls in PlayAllNextCarrotAnims.
    /// </summary>
    public float m_delayTime = 0.2f;
    
    const string m_animTriggerName = "falldown";
    const string m_animRabbitName  = "threshold";
    const string m_animRabbitFinishLoopedName = "finish";

    int m_counter = 0;
	
    /// <summary>
    /// Ignores the counter, so a carrot played this way can be triggered again later by the
    /// counter-driven calls; the index must be within m_carrotAnim.
    /// </summary>
    public void PlayCarrotAnim( int animNumber )
    {
        m_carrotAnim[animNumber].SetTrigger(m_animTriggerName);
    }
    
    
    public void PlayNextCarrotAnim()
    {
        //no more asimation to play
        if( m_counter >= m_carrotAnim.Length )
        {
            return;
        }
        
        m_carrotAnim[m_counter].SetTrigger(m_animTriggerName);
        
        // For a trigger parameter, GetBool reports whether it is still pending, so the rabbit is
        // only re-triggered once the last trigger has been consumed.
        if( false == m_rabbitAnim.GetBool(m_animRabbitName) )
        {
            m_rabbitAnim.SetTrigger(m_animRabbitName);
        }
        
        m_counter++;
    }
    
     public void PlayAllNextCarrotAnims()
     {
        for( int i = m_counter; i < m_carrotAnim.Length; i++ )
        {
           // Every coroutine gets the same delay, so all the remaining carrots fall together after
           // m_delayTime rather than one after another.
           StartCoroutine(PlayAnimWithDelay(i, m_animTriggerName, m_delayTime));
        }
        m_counter = m_carrotAnim.Length;
        // Clears any pending threshold trigger so that it cannot fire after the finish state has
        // been requested.
        m_rabbitAnim.ResetTrigger(m_animRabbitName);
        m_rabbitAnim.SetTrigger(m_animRabbitFinishLoopedName);
    }
    
    
    IEnumerator PlayAnimWithDelay( int animNumber, string animTriggerName, float delay )
    {
        yield return new WaitForSeconds(delay);
        m_carrotAnim[animNumber].SetTrigger(animTriggerName);
    }
}
