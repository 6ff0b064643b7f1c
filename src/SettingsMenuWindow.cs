/*
 * Settings window that shows or hides m_pauseCanvas and toggles sound and music, saving each
 * change. Unlike the pause menu, it does not stop game time. Exit asks for confirmation: OK quits
 * the application and Cancel shows the menu again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuWindow : UIWindow, ConfirmationPopup.Listner
{
    [SerializeField] private Text m_windowTitleText;

    [SerializeField] private GameObject m_pauseCanvas;
    [SerializeField] private ButtonToggle m_soundsToggle;
    [SerializeField] private ButtonToggle m_musicToggle;
    void Start()
    {
        m_soundsToggle.IsOn = GameSoundManager.Singleton.IsSoundOn();
        m_musicToggle.IsOn = GameMusicManager.Singleton.IsMusicOn();
        SetWindowTitle();

        //hack just to make sure it's closed..
        Hide();
    }

    void SetWindowTitle()
    {
        m_windowTitleText.text = LocalizationSystem.m_Singleton.GetLocalizedString("settings_menu_title");
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // On opening, the z position is reset to 0 while x and y are kept.
        this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, 0f);
        m_pauseCanvas.SetActive(true);
    }

    public override void OnCloseClicked()
    {
        Hide();
        // Hides the canvas, then closes the window through the base class.
        CloseWindow();
    }

    void Hide()
    {
        m_pauseCanvas.SetActive(false);
    }

    void Show()
    {
        m_pauseCanvas.SetActive(true);
    }

    public void OnExitGameClicked()
    {
        Hide();
        // The canvas is hidden while the popup is up; OnPopupFinished shows it again on Cancel.
        ConfirmationPopup.Singleton.Show("exit_game", this, ConfirmationPopup.Mode.OK_Cancel);
    }

    public void OnSoundsBtnClicked()
    {
        m_soundsToggle.Toggle();

        if (SharedSoundsManager.Singleton != null)
            SharedSoundsManager.Singleton.PlayButtonClick();

        // The toggle flips first, so the saved value is the new state.
        GameSoundManager.Singleton.SetSoundsOnOffAndSave(m_soundsToggle.IsOn);
    }

    public void OnMusicBtnClicked()
    {
        m_musicToggle.Toggle();
        if (SharedSoundsManager.Singleton != null)
            SharedSoundsManager.Singleton.PlayButtonClick();

        GameMusicManager.Singleton.SetMusicOnOffAndSave(m_musicToggle.IsOn);
    }

    public void OnPopupFinished(ConfirmationPopup.Choice choice)
    {
        if (choice == ConfirmationPopup.Choice.OK)
        {
            // OK quits the application; any other choice shows the menu again.
            Application.Quit();
        }
        else
        {
            Show();
        }
    }
}
