/*
 * Animates a UI Text's alpha and uniform scale from two curves over the length of the alpha curve,
 * repeating if set. It starts again from zero on each enable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AlphaAndScaleAnimForText : MonoBehaviour
{
    [SerializeField] private Text m_animatedImage;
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
            // The pass length is the time of the alpha curve's last key. An empty curve throws
            // here.
            float totalAnimTime = m_animAlphaCurve.keys[m_animAlphaCurve.keys.Length - 1].time;
            while (currTime < totalAnimTime)
            {
                float timeDelta = Time.deltaTime;
                currTime += m_buildAnimationUpscaleDownscaleTimeMultiplayer * timeDelta;
                SetAplhaAndScaleForAnimation(currTime);
                yield return null;
            }
            // Frame steps rarely land exactly on the end, so both curves are set to their final
            // values.
            SetAplhaAndScaleForAnimation(totalAnimTime);
           
            // Disabling ends looping after the current pass.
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
        // The scale curve is sampled at the same time as alpha and applied evenly on all three
        // axes.
        m_animatedImage.transform.localScale = new Vector3(m_animScaleCurve.Evaluate(currTime), m_animScaleCurve.Evaluate(currTime), m_animScaleCurve.Evaluate(currTime));
    }

}
