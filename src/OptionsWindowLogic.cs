/*
 * Opens a popup whose two toggles are first set from the sound and music managers. Each click
 * flips its toggle, plays the click sound and hands the new state to its manager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map's options popup: sound and music on or off, kept in the save by their managers.
/// </summary>
public class OptionsWindowLogic : MonoBehaviour, PopupWindow.Listner
{
    public PopupWindow m_window;
    public ButtonToggle m_soundsToggle;
    public ButtonToggle m_musicToggle;

    public void Show()
    {
        // Both toggles are read from the managers before the window appears, so the popup shows
        // the stored settings and not what was last clicked.
        m_soundsToggle.IsOn = GameSoundManager.Singleton.IsSoundOn();
        m_musicToggle.IsOn = GameMusicManager.Singleton.IsMusicOn();

        m_window.Show("options_window_header", this);
    }

    public void OnSoundsBtnClicked()
    {
        // This flips first, so the IsOn passed to the manager below is already the new state.
        m_soundsToggle.Toggle();
        SharedSoundsManager.Singleton.PlayButtonClick();

        GameSoundManager.Singleton.SetSoundsOnOffAndSave(m_soundsToggle.IsOn);
    }

    public void OnMusicBtnClicked()
    {
        m_musicToggle.Toggle();
        SharedSoundsManager.Singleton.PlayButtonClick();

        GameMusicManager.Singleton.SetMusicOnOffAndSave(m_musicToggle.IsOn);
    }

    public bool OnCloseWindowClicked()
    {
        // Returning true lets PopupWindow hide itself, since there is nothing to undo on close.
        return true;
    }
}
