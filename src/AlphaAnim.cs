using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays an alpha curve on every image, text and sprite of its object and children, then tells
/// the listener.
/// </summary>
public class AlphaAnim : MonoBehaviour
{
    public interface Listner
    {
        void OnAlphaAnimFinished();
    }

    /// <summary>
    /// Alpha over time; its last key ends the animation.
    /// </summary>
    public AnimationCurve m_alphaCurve = AnimationCurve.Linear(0f, 0f, 0.3f, 1f);

    private Listner m_listner;
    private Coroutine m_anim;

    /// <summary>
    /// Starting again restarts from the curve's beginning; the earlier listener is not told.
    /// </summary>
    public void StartAnim(Listner listner = null)
    {
        m_listner = listner;
        if (m_anim != null)
            StopCoroutine(m_anim);
        m_anim = StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        float length = m_alphaCurve.keys[m_alphaCurve.keys.Length - 1].time;
        float time = 0f;
        while (time < length)
        {
            SetAlpha(m_alphaCurve.Evaluate(time));
            yield return null;
            time += Time.deltaTime;
        }
        SetAlpha(m_alphaCurve.Evaluate(length));

        m_anim = null;
        if (m_listner != null)
            m_listner.OnAlphaAnimFinished();
    }

    private void SetAlpha(float alpha)
    {
        foreach (Graphic graphic in GetComponentsInChildren<Graphic>())
        {
            Color col = graphic.color;
            col.a = alpha;
            graphic.color = col;
        }
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            Color col = sprite.color;
            col.a = alpha;
            sprite.color = col;
        }
    }
}
