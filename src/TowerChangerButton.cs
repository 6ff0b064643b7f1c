using UnityEngine;

/// <summary>
/// A button that moves the camera to another tower (its click goes to TowerSlider). It hears every
/// tower change and is hidden while the camera is at m_hiddenAtPlace, where it would lead nowhere.
/// </summary>
public class TowerChangerButton : MonoBehaviour, TowerSlider.TowerChangerListener
{
    [SerializeField]
    protected TowerSlider.SliderPlace m_hiddenAtPlace;

    /// <summary>
    /// Registers with TowerSlider and takes the state of the place the camera starts at.
    /// </summary>
    protected virtual void Start()
    {
        TowerSlider.Singleton.AddToTowerChangerListener(this);
        TowerWasChanged(TowerSlider.Singleton.CurrentPlace);
    }

    /// <summary>
    /// Still called while the button is hidden, so it comes back when the camera leaves that place.
    /// </summary>
    public virtual void TowerWasChanged(TowerSlider.SliderPlace targetTpe)
    {
        gameObject.SetActive(targetTpe != m_hiddenAtPlace);
    }
}
