/*
 * Flies a resource icon and amount from a start to an end position over one second while it swells
 * and shrinks. When it arrives it broadcasts the resource change and destroys itself, so the
 * displayed resource total changes only when the icon lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourceEarnVisual : MonoBehaviour
{
    [SerializeField]
    Image m_sprite;

    [SerializeField]
    Text m_amountText;

    AnimationCurve m_curve;

    int m_change;
    ResourceManager.ResourcesTypes m_resourceType;

    Vector3 startPos;
    Vector3 endPos;

    public void StartVisual(Vector3 startPosition, Vector3 endPosition, ResourceManager.ResourcesTypes type, int amount, AnimationCurve curve)
    {
        m_curve = curve;
        m_resourceType = type;

        startPos = startPosition;
        endPos = endPosition;
        m_change = amount;

        // Only the stored copy used by Animate gets z -20. The object is first placed at
        // startPosition unchanged, so z can jump on the first animated frame.
        startPos.z = -20;

        gameObject.transform.localPosition = startPosition;
        m_sprite.sprite = ResourceManager.Singleton.GetResourceSprite(type);
        m_amountText.text = amount.ToString();
        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        float scrollTime = 1.0f;
        float time = 0.0f;
        float maxOversize = 1.0f;
        while (true)
        {
            time += Time.deltaTime;

            bool isOver = false;
            if (time > scrollTime)
            {
                // Clamping to scrollTime makes the last frame land exactly on the end position and
                // skips any overshoot.
                time = scrollTime;
                isOver = true;
            }

            gameObject.transform.localPosition = Vector3.Lerp(startPos, endPos, time / scrollTime);

            // Triangular swell: at time 0 and at 1 s it is 0, and at 0.5 s it is 1. With
            // maxOversize 1 the scale goes 1 → 2 → 1.
            float oversize = (1- Mathf.Abs (time-scrollTime*0.5f)/(scrollTime*0.5f))*maxOversize;
            gameObject.transform.localScale = new Vector3(1+oversize, 1+oversize, 1+oversize);

            if (isOver)
            {
                gameObject.transform.localPosition = new Vector3(endPos.x, endPos.y, endPos.z);
                gameObject.transform.localScale = Vector3.one;
                AnimateOver();
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Broadcasts the carried amount for the resource type, then destroys this object, so it must
    /// be called only once per visual.
    /// </summary>
    public void AnimateOver()
    {
        ResourceManagerVisual.Singleton.BroadcastResourceUpdate(m_resourceType, m_change);
        Destroy(gameObject);
    }
}
