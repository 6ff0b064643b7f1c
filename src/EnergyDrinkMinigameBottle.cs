/*
 * Animates one juice bottle in the UI. FillBottle runs a coroutine that moves the juice image's
 * fill from its current value to a target over m_timeOfAnimation seconds, and the stream image
 * shows while it runs. When the call marks the bottle as full, the cup image appears, the object
 * slides left and is then destroyed. Initialize empties the fill and hides the stream and the cup,
 * so it has to run before the first fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnergyDrinkMinigameBottle : MonoBehaviour
{

    /// <summary>
    /// The distance in world units that a full bottle travels left before it destroys itself.
    /// </summary>
    private const float c_bottlePostAnimationOffset = -600f;

    [Header("Bottle setup")]
    [SerializeField]
    private Image m_juiceImage;
    [SerializeField]
    private Image m_cupImage;
	[SerializeField]
	private Image m_streamImage;

    [Header("Animation")]
    public float m_movmentAnimationSpeed;
    public float m_timeOfAnimation = 0.3f;

    Coroutine m_fillbottleCoroutine;

    public void Initialize()
    {
        m_juiceImage.fillAmount = 0;
		m_streamImage.gameObject.SetActive (false);
        m_cupImage.gameObject.SetActive(false);
    }

    public void FillBottle(float tartgetFillAmount, bool bottlefull = false)
    {
        // Stopping the running fill keeps two coroutines from writing fillAmount at the same time.
        // The new fill starts from whatever level the old one had reached.
        if (m_fillbottleCoroutine != null)
        {
            StopCoroutine(m_fillbottleCoroutine);
        }
        m_fillbottleCoroutine = StartCoroutine(FillBootleAnimationCoroutine(tartgetFillAmount, bottlefull));
    }

    IEnumerator FillBootleAnimationCoroutine(float tartgetFillAmount, bool bottlefull = false)
    {
        float time = 0;
        float currentFillAmount = m_juiceImage.fillAmount;
        while (time < m_timeOfAnimation)
        {
			m_streamImage.gameObject.SetActive (true);
            time += Time.deltaTime;
            // For example, a fill from 0.25 to 0.5 with a 0.3 s duration is at 0.375 after 0.15 s.
            // On the last frame time / m_timeOfAnimation can pass 1, and Mathf.Lerp clamps it.
            m_juiceImage.fillAmount = Mathf.Lerp(currentFillAmount, tartgetFillAmount, time / m_timeOfAnimation);
            yield return null;
        }
        // Snaps to the exact target, because the loop can stop just short of it or past it.
        m_juiceImage.fillAmount = tartgetFillAmount;
		m_streamImage.gameObject.SetActive (false);
        if (bottlefull)
        {
            m_cupImage.gameObject.SetActive(true);
            StartCoroutine(MoveAwayCoroutine());
        }
        m_fillbottleCoroutine = null;
    }

    IEnumerator MoveAwayCoroutine()
    {
        Vector3 endPosition = transform.position;
        endPosition.x += c_bottlePostAnimationOffset;
        // MoveTowards never overshoots, so the loop ends exactly when x reaches the end point.
        while (transform.position.x > endPosition.x)
        {
            float step = m_movmentAnimationSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, endPosition, step);
            yield return null;
        }
        Destroy(gameObject);
    }
}
