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

    public void Show(AnimMode mode)
    {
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
