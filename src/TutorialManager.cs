/*
 * Chooses at most one tutorial when a game starts and routes game events to it. Initialize starts
 * the first tutorial for Tutorial-type games, or else the first entry in m_additionalTutorials
 * whose ShouldShow is true. ForceShowTutorialNow can switch to another tutorial later. Each event
 * method passes through only while the active tutorial reports it is ongoing. Screens call back
 * through Singleton, so this object must have run Awake before any screen finishes.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

    public static TutorialManager Singleton { get; private set; }

    private void Awake() {
        Singleton = this;
    }

    private void Start() {

    }

    private void OnDestroy() {
        Singleton = null;
    }

    public Tutorial m_firstTutorial;
    public Tutorial[] m_additionalTutorials;

    private Tutorial m_activeTutorial;
    /// <summary>
    /// Returns false when no tutorial was started, so every routing method below does nothing in
    /// that case.
    /// </summary>
    public bool TutorialOngoing {
        get {
            if(m_activeTutorial == null) {
                return false;
            }
            return m_activeTutorial.TutorialOngoing;
        }
    }

    /// <summary>
    /// Only the first additional tutorial in array order that wants to show is started, even if
    /// later ones would also qualify.
    /// </summary>
    public void Initialize() {
        if (InformationExchanger.Singleton.m_nextContestTpe == InformationExchanger.ContestTypes.Tutorial) {
            SetTutorialEverShown();
            m_activeTutorial = m_firstTutorial;
            m_firstTutorial.Initialize();
        }
        else {
            for (int i = 0; i < m_additionalTutorials.Length; i++) {
                if (m_additionalTutorials[i].ShouldShow()) {
                    m_activeTutorial = m_additionalTutorials[i];
                    m_additionalTutorials[i].Initialize();
                    break;
                }
            }
        }
    }


    /// <summary>
    /// The previously active tutorial is neither stopped nor hidden; it just stops receiving routed
    /// events.
    /// </summary>
    public void ForceShowTutorialNow(Tutorial tutorial) {
        m_activeTutorial = tutorial;
        m_activeTutorial.Initialize();
    }


    public void OnBoardEnteredIdle() {
        if (!TutorialOngoing) {
            return;
        }

        if(m_activeTutorial) {
            m_activeTutorial.OnBoardEnteredIdle();
        }
    }

    public virtual void OnBallCollected(int posX, int posY, GameBall ball) {
        if (!TutorialOngoing) {
            return;
        }

        if (m_activeTutorial) {
            m_activeTutorial.OnBallCollected(posX, posY, ball);
        }
    }

    public virtual void OnMinigameFinished() {

    }

    public virtual void OnModeDescWindowShow() {
        if (!TutorialOngoing) {
            return;
        }

        if (m_activeTutorial) {
            m_activeTutorial.OnModeDescWindowShow();
        }
    }

    public void OnTutorialScreenFinished() {
        if (!TutorialOngoing) {
            return;
        }

        if (m_activeTutorial) {
            m_activeTutorial.OnTutorialScreenFinished();
        }
    }

    /// <summary>
    /// Looks for a TutorialPowerups among the children, inactive ones included, and returns its
    /// level-based answer.
    /// </summary>
    public bool DoesUserKnowPowerups() {
        return GetComponentInChildren<TutorialPowerups>(true).DoesUserKnowPowerups();
    }

    public void OnCompanionSelected() {
        if (!TutorialOngoing) {
            return;
        }

        if (m_activeTutorial) {
            m_activeTutorial.OnCompanionSelected();
        }
    }

    public void OnCompanionCharged() {
        if (!TutorialOngoing) {
            return;
        }

        if (m_activeTutorial) {
            m_activeTutorial.OnCompanionCharged();
        }
    }


    public void OnCompanionUseStarted() {
        if (!TutorialOngoing) {
            return;
        }

        if (m_activeTutorial) {
            m_activeTutorial.OnCompanionUseStarted();
        }
    }

    public void OnCompanionCreatedNow() {
        if (!TutorialOngoing) {
            return;
        }

        if (m_activeTutorial) {
            m_activeTutorial.OnCompanionCreatedNow();
        }
    }

    /// <summary>
    /// The save key is written by Initialize whenever a Tutorial-type game starts.
    /// </summary>
    public static bool WasTutorialEverShown() {
        return GameSaveManager.Singleton.GetInt("tut_ever_shown") != 0;
    }

    private static void SetTutorialEverShown() {
        GameSaveManager.Singleton.SetInt("tut_ever_shown", 1);
        GameSaveManager.Singleton.Resave();
    }
}
