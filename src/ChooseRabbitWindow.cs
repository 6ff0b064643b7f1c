/*
 * Lets the player pick an assistant: Initialize hides the resource bar and wires each button, and
 * the typed OnCloseClicked, reached from a button press, restores the UI, starts the tutorial if
 * needed and closes the window.
 */
using UnityEngine;

public class ChooseRabbitWindow : UIWindow {
    [SerializeField] private ChoosRabbitWindowButton[]  m_rabbitButtons;

    public ChooseRabbitWindow() {
    }

    public override void Start() {
        if (m_windowIsOpened == false)
            gameObject.SetActive(false);
    }

    public void Initialize() {
        PlayerAnalyticsManager.Singleton.OnChooseAsistantStarted();

        UIManager.Singleton.HideResourceAndButtons();
  
        foreach(ChoosRabbitWindowButton r in m_rabbitButtons) {
            r.Init(this);
        }
    }

    public void OnCloseClicked(RabbitAssistant.AssistantType assistType) {
        PlayerAnalyticsManager.Singleton.OnChooseAsistantEnded(assistType);

        UIManager.Singleton.ShowResourceAndButtons();
        MomTutorialManager.Singleton.StartTutorialIfNeeded();
        base.OnCloseClicked();
    }

    /// <summary>
    /// Left empty, so a parameterless close does nothing here; the typed overload calls the base
    /// close itself.
    /// </summary>
    public override void OnCloseClicked()
    {
    }
}
