using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar filled to a part of its length, from 0 (empty) to 1 (full).
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image m_fillImage;

    public void SetProgress(float progress)
    {
        m_fillImage.fillAmount = progress;
    }
}
