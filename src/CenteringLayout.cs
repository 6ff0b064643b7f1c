using UnityEngine;

/// <summary>
/// Lines up the active children in a row centred on this object, m_spacing apart; inactive
/// children take no place.
/// </summary>
public class CenteringLayout : MonoBehaviour
{
    public float m_spacing = 100f;

    public void RearrangeChildren()
    {
        int numActive = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
                ++numActive;
        }

        float x = -(numActive - 1) * m_spacing * 0.5f;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;

            child.localPosition = new Vector3(x, child.localPosition.y, child.localPosition.z);
            x += m_spacing;
        }
    }
}
