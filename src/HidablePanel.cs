using UnityEngine;

/// <summary>
/// A panel shown and hidden as a whole; hidden means its object is inactive.
/// </summary>
public class HidablePanel : MonoBehaviour
{
    public enum AnimMode
    {
        None
    }

    private bool m_shown;

    /// <summary>
    /// A panel not shown before its Start is hidden then, as a window is (UIWindow.Start): its
    /// object is active at load only so that the logic beside it wakes.
    /// </summary>
    private void Start()
    {
        if (!m_shown)
            HideAndDisableGO();
    }

    public void Show(AnimMode mode)
    {
        m_shown = true;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// With AnimMode.None there is nothing to play first, so the object goes inactive at once.
    /// </summary>
    public void Hide(AnimMode mode)
    {
        HideAndDisableGO();
    }

    public void HideAndDisableGO()
    {
        gameObject.SetActive(false);
    }
}
