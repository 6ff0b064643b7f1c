/*
 * Pause menu for the minigame that shows or hides m_pauseCanvas. Opening it pauses game time, and
 * closing it resumes time. The back button toggles it, and backgrounding the app opens it unless
 * the game is already paused. Exiting asks for confirmation: OK resumes time and loads the main
 * building scene, Cancel shows the menu again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuWindow : UIWindow, ConfirmationPopup.Listner, TDClickManager.BackListner
{
    [SerializeField] private Text m_windowTitleText;

    [SerializeField] private GameObject m_pauseCanvas;
    [SerializeField] private ButtonToggle m_soundsToggle;
    [SerializeField] private ButtonToggle m_musicToggle;

    /// <summary>
    /// Visibility is read from the canvas's own active flag, and OnBackClicked uses it to choose
    /// between closing and opening.
    /// </summary>
    private bool IsVisible { get { return m_pauseCanvas.activeSelf; } }

    void Start()
    {
        m_soundsToggle.IsOn = GameSoundManager.Singleton.IsSoundOn();
        m_musicToggle.IsOn = GameMusicManager.Singleton.IsMusicOn();

        // Registers this window to receive back button presses.
        TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(this);
        SetWindowTitle();

        //hack just to make sure it's closed..
        Hide();
    }

    void SetWindowTitle()
    {
        m_windowTitleText.text = LocalizationSystem.m_Singleton.GetLocalizedString("pause_menu_title");
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        m_pauseCanvas.SetActive(true);
        TimeManagerTD.Singleton.PauseGame();
    }

    public override void OnCloseClicked()
    {
        Hide();
        TimeManagerTD.Singleton.ResumeGame();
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
        // The canvas is hidden while the popup is up, and time stays paused; OnPopupFinished
        // either leaves the scene or shows the menu again.
        ConfirmationPopup.Singleton.Show("exit_minigame", this, ConfirmationPopup.Mode.OK_Cancel);
    }

    public void OnSoundsBtnClicked()
    {
        m_soundsToggle.Toggle();

        if (SharedSoundsManager.Singleton != null)
            SharedSoundsManager.Singleton.PlayButtonClick();

        // The toggle flips first, so the value saved is the new state.
        GameSoundManager.Singleton.SetSoundsOnOffAndSave(m_soundsToggle.IsOn);
    }

    public void OnMusicBtnClicked()
    {
        m_musicToggle.Toggle();
        if (SharedSoundsManager.Singleton != null)
            SharedSoundsManager.Singleton.PlayButtonClick();

        GameMusicManager.Singleton.SetMusicOnOffAndSave(m_musicToggle.IsOn);
    }

    void OnApplicationPause(bool pause)
    {
        // Opens only when the app is being paused and the game is not already paused, so an
        // already paused game does not trigger a second open.
        if (pause && !TimeManagerTD.Singleton.IsGamePaused())
        {
            OpenWindow();
        }
    }

    public void OnPopupFinished(ConfirmationPopup.Choice choice)
    {
        if (choice == ConfirmationPopup.Choice.OK)
        {
            InformationExchanger.Singleton.m_canShowAdsOnWP8Now = false;
            // The menu paused the game; the scene it goes to must not stay paused.
            TimeManagerTD.Singleton.ResumeGame();
            InformationExchanger.Singleton.LoadNextSceneWithLoading("MainBuilding");
        }
        else
        {
            Show();
        }
    }

    public void OnBackClicked()
    {
        if (IsVisible)
        {
            OnCloseClicked();
        }
        else
        {
            OpenWindow();
        }
    }
}
