using UnityEngine;

/// <summary>
/// Scene-level holder of the assistant's ("Mom") tutorials in the tower; its children are the
/// MomTutorial objects and the RabbitAssistant visuals they show. At most one tutorial runs at a
/// time.
/// </summary>
public class MomTutorialManager : MonoBehaviour {

    /// <summary>
    /// Which tutorial a screen belongs to, as reported to analytics; one per MomTutorial child.
    /// </summary>
    public enum TutorialTpe {
        FirstSessionEver,
        LevelUp
    }

    public static MomTutorialManager Singleton { get; private set; }

    private MomTutorial m_currentTutorial;

    private void Awake() {
        Singleton = this;
    }

    private void OnDestroy() {
        if (Singleton == this) {
            Singleton = null;
        }
    }

    public bool IsTutorialInProgress {
        get {
            return m_currentTutorial != null && m_currentTutorial.TutorialInProgress;
        }
    }

    public bool CurrentTutorialBlocksSliderNow {
        get {
            return IsTutorialInProgress && m_currentTutorial.CurrentStepBlocksSlider;
        }
    }

    /// <summary>
    /// Includes inactive children, since a tutorial's object is off while it is not showing.
    /// </summary>
    public MomTutorial[] GetAllTutorials() {
        return GetComponentsInChildren<MomTutorial>(true);
    }

    /// <summary>
    /// Called after cutscenes, windows and camera scrolls; while a tutorial runs it does nothing,
    /// without a chosen assistant it opens the choice, in the first-ever session it first brings
    /// the camera down, otherwise the first child tutorial that should show starts.
    /// </summary>
    public void StartTutorialIfNeeded() {
        if (IsTutorialInProgress) {
            return;
        }

        // The first run's intro ends here: the assistant is chosen before any tutorial, and the
        // choice window comes back here when it closes.
        if (GameSaveManager.Singleton.GetInt(RabbitAssistant.c_RabbitAssistantSavePrefix, 0) == (int)RabbitAssistant.AssistantType.None) {
            UIManager.Singleton.OnOpenChooseRabbitWindow();
            return;
        }
        // Then, on the first-ever start, the camera comes down from above the tower to the offices;
        // the end of that scroll comes back here.
        if (InformationExchanger.Singleton.m_FirstTimeInMainBuildingThisSession) {
            TowerSlider.Singleton.FirstTimeCameraAnimation();
            return;
        }

        foreach (MomTutorial tutorial in GetAllTutorials()) {
            if (tutorial.ShouldShow()) {
                m_currentTutorial = tutorial;
                tutorial.StartTutorial();
                return;
            }
        }
    }
}
