/*
 * Shows the incomplete threshold at start. ActivateThreshold fires the animator trigger at once
 * and swaps to the complete visual 0.2 seconds later through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class ThresholdIndicator : MonoBehaviour
{
    public GameObject m_incompleteThreshold;
    public GameObject m_completeThreshold;
    public Animator m_indicatorAnim;

    // Use this for initialization
    void Start()
    {
        m_incompleteThreshold.SetActive(true);
        m_completeThreshold.SetActive(false);
    }

    public void ActivateThreshold()
    {
        // The coroutine returns at its first yield, so the trigger below fires before the sprites
        // swap.
        StartCoroutine(ChangeSpriteWithDelay(0.2f));
        m_indicatorAnim.SetTrigger("activate");
    }

    public IEnumerator ChangeSpriteWithDelay( float delay )
    {
        yield return new WaitForSeconds(delay);
        m_incompleteThreshold.SetActive(false);
        m_completeThreshold.SetActive(true);
    }
}
