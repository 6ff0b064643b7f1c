/*
 * Shows the part that the player must fit. ShowNewPartToFit swaps the sprite and resets the object
 * to the position stored in Awake. Unless noAnimation is set, it then lifts the object by
 * m_animatioOfssetY and slides it back down while the image alpha follows m_anim. The slide lasts
 * as long as the curve's last key, divided by m_timeMultiplier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FitShapeMinigamePartToFit : MonoBehaviour
{
    [SerializeField]
    private Image m_partToFitImage;

    float m_totalAnimTime;
    public AnimationCurve m_anim;

    public float m_animatioOfssetY;

    private Vector3 m_startingLocalPosition;

	public float m_timeMultiplier = 1;

    private Coroutine m_showNewPartCoroutine;

    private void Awake()
    {
        // Stored once, so every reset returns to the same spot even when it comes in the middle of
        // a slide.
        m_startingLocalPosition = transform.localPosition;
    }

    public Sprite SetPartToFitImage
    {
        set { m_partToFitImage.sprite = value; }
    }

    public void ShowNewPartToFit(Sprite sprite, bool noAnimation = false)
    {
        m_partToFitImage.sprite = sprite;

        // A slide still running for the previous part stops, so it moves this one no further.
        if (m_showNewPartCoroutine != null)
        {
            StopCoroutine(m_showNewPartCoroutine);
        }
        transform.localPosition = m_startingLocalPosition;

        if (!noAnimation)
        {
            gameObject.transform.Translate(0, m_animatioOfssetY, 0);

            m_showNewPartCoroutine = StartCoroutine(ShowNewPartAnimation());
        }
    }

    IEnumerator ShowNewPartAnimation()
    {
        float currTime = 0;
        // AnimationCurve keeps its keys sorted by time, so the last key gives the length. The
        // curve needs at least one key.
        m_totalAnimTime = m_anim.keys[m_anim.keys.Length - 1].time;

        // The speed is chosen so the whole offset is covered over the curve's length. An offset of
        // 50 over 0.5 s gives 100 per second. The multiplier scales time and distance equally.
        float speed = m_animatioOfssetY / m_totalAnimTime;

        while (currTime < m_totalAnimTime)
        {
            float timeDelta = Time.deltaTime;
            currTime += m_timeMultiplier * timeDelta;
            float currAlpha = m_anim.Evaluate(currTime);

            SetAlpha(currAlpha);

            float step = speed * timeDelta * m_timeMultiplier;
            gameObject.transform.Translate(0, -step, 0);
            yield return null;
        }

        // Applies the alpha of the curve's end, because the last frame's time can pass it.
        SetAlpha(m_anim.Evaluate(m_totalAnimTime));
    }

    private void SetAlpha(float alpha)
    {
        if (m_partToFitImage != null)
        {
            Color col = m_partToFitImage.color;
            col.a = alpha;
            m_partToFitImage.color = col;
        }
    }
}
