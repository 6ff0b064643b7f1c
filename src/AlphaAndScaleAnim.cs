/*
 * Fades and scales a UI image along two curves, and can repeat. Enabling starts one coroutine.
 * Each frame it advances a clock scaled by the multiplier and samples both curves at that time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AlphaAndScaleAnim : MonoBehaviour
{
    [SerializeField] private Image m_animatedImage;
    public AnimationCurve m_animAlphaCurve;
    public AnimationCurve m_animScaleCurve;
    public bool m_looped;

    private Color m_color;
    public float m_buildAnimationUpscaleDownscaleTimeMultiplayer = 1f;

    private Coroutine m_animCoroutine;

    private void OnEnable()
    {        
        // Disabling leaves a cycle running to its end; enabled again, that cycle stops so only
        // one drives the animation.
        if (m_animCoroutine != null)
        {
            StopCoroutine(m_animCoroutine);
        }
        m_animCoroutine = StartCoroutine(AlphaAndScaleAnimation());
    }

    private IEnumerator AlphaAndScaleAnimation()
    {
        do
        {
            m_animatedImage.gameObject.SetActive(true);
            float timeOfStart = Time.time;
            float currTime = 0f;
            // Only the alpha curve's last key sets the pass length, and the scale curve is read
            // over the same span. For example, a last alpha key at 1.5 with multiplier 2 ends
            // after about 0.75 s.
            float totalAnimTime = m_animAlphaCurve.keys[m_animAlphaCurve.keys.Length - 1].time;
            while (currTime < totalAnimTime)
            {
                float timeDelta = Time.deltaTime;
                currTime += m_buildAnimationUpscaleDownscaleTimeMultiplayer * timeDelta;
                SetAplhaAndScaleForAnimation(currTime);
                yield return null;
            }
            // This sets both curves to their values at the end time, since the last frame may
            // overshoot it.
            SetAplhaAndScaleForAnimation(totalAnimTime);
           
            // A disabled component stops repeating once this pass is done.
            if (!this.enabled)
            {
                break;
            }

        } while (m_looped);
    }

    public void SetAplhaAndScaleForAnimation(float currTime)
    {
        m_color = m_animatedImage.color;
        m_color.a = m_animAlphaCurve.Evaluate(currTime);
        m_animatedImage.color = m_color;
        // The same scale value goes on every axis, so the image scales evenly.
        m_animatedImage.transform.localScale = new Vector3(m_animScaleCurve.Evaluate(currTime), m_animScaleCurve.Evaluate(currTime), m_animScaleCurve.Evaluate(currTime));
    }

}
