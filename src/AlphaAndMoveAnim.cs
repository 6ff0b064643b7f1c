/*
 * Fades a UI image's alpha along a curve while sliding this object by a set horizontal and
 * vertical distance over the curve's length, and can repeat. Enabling starts one coroutine. Each
 * frame it advances a clock scaled by the time multiplier, moves by that frame's share of the
 * distance and sets alpha from the curve.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AlphaAndMoveAnim : MonoBehaviour
{
    [SerializeField] private Image m_animatedImage;
    public AnimationCurve m_animAlphaCurve;
    public float m_horizontalDistance;
    public float m_verticalDistance;
    public bool m_looped;

    private Color m_color;
    public float m_animationTimeMultiplayer = 1f;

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
            // The pass lasts as long as the time of the curve's last key, so the curve needs at
            // least one key. For example, keys at 0 and 2 give a 2-second pass at multiplier 1.
            float totalAnimTime = m_animAlphaCurve.keys[m_animAlphaCurve.keys.Length - 1].time;
            while (currTime < totalAnimTime)
            {
                float timeDelta = Time.deltaTime;
                currTime += m_animationTimeMultiplayer * timeDelta;
                // The step is the distance per curve-second times the scaled frame time, so one
                // pass adds up to about the full distance. For example, 300 over a 2-second curve
                // with a 0.02 s frame moves 3 units. Position is not reset between looped passes.
                float stepX = (m_horizontalDistance / totalAnimTime * timeDelta) * m_animationTimeMultiplayer;
                float stepY = (m_verticalDistance / totalAnimTime * timeDelta) * m_animationTimeMultiplayer;
                gameObject.transform.Translate(stepX, stepY, 0f);
                SetAplhaAndScaleForAnimation(currTime);
                yield return null;
            }
            // The last frame can push currTime past the end, so alpha is set to the curve's final
            // value.
            SetAplhaAndScaleForAnimation(totalAnimTime);
           
            // Once the component is disabled, the loop ends after the current pass even when
            // looping is on.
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
    }

}
