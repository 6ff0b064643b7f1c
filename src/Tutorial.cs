/*
 * Runs one tutorial as an ordered sequence of screens on this object. Initialize switches the
 * object on and shows the first screen. Each later OnTutorialScreenFinished, which TutorialManager
 * routes in when a screen calls FinishScreen, activates the next screen. Running past the last
 * screen hides the object and clears TutorialOngoing. While the sequence runs, Update and the
 * event methods forward to the current screen only.
 */
using TDBoardData;
using UnityEngine;

public class Tutorial : MonoBehaviour {

    public TutorialScreenBase[] m_screens;
    private bool m_tutorialsShowing;

    //showing when this level is loaded
    public int m_showOnLevelIdx;

    /// <summary>
    /// -1 means no screen has been shown yet, and the first ShowNextTutorialIfAny moves it to 0. It
    /// is never reset, so the sequence runs once per instance.
    /// </summary>
    private int m_currTutorialScreenIdx = -1;

    public bool TutorialOngoing => m_tutorialsShowing;

    protected virtual void Awake() {

    }

    protected virtual void Start() {

    }

    protected virtual void OnDestroy() {

    }

    /// <summary>
    /// Returns true only for a FreePlay game whose next level id equals m_showOnLevelIdx and whose
    /// level has never been played. Any other contest type or level gives false.
    /// </summary>
    public virtual bool ShouldShow() {
        if (InformationExchanger.Singleton.m_nextContestTpe != InformationExchanger.ContestTypes.FreePlay) {
            return false;
        }

        if (InformationExchanger.Singleton.m_nextContestOrLevelId != m_showOnLevelIdx) {
            return false;
        }

        if (CampaignManager.Singleton.GetLevel(m_showOnLevelIdx).WasEverPlayed) {
            return false;
        }

        return true;
    }

    public void Initialize() {
        gameObject.SetActive(true);
        m_tutorialsShowing = true;
        ShowNextTutorialIfAny();
    }


    /// <summary>
    /// The index is read only while the sequence is showing, and it is always a valid screen index
    /// at that point.
    /// </summary>
    private void Update() {
        if (m_tutorialsShowing) {
            m_screens[m_currTutorialScreenIdx].UpdateFromManager();
        }
    }

    public void OnTutorialScreenFinished() {
        ShowNextTutorialIfAny();
    }

    /// <summary>
    /// An empty m_screens array, or finishing the last screen, ends in the else branch: the index
    /// passes the end, the flag drops and the object is switched off.
    /// </summary>
    private void ShowNextTutorialIfAny() {
        m_currTutorialScreenIdx++;

        if (m_currTutorialScreenIdx < m_screens.Length) {
            m_screens[m_currTutorialScreenIdx].Activate();
        }
        else {
            m_tutorialsShowing = false;
            gameObject.SetActive(false);
        }
    }

    public void OnBoardEnteredIdle() {
        if (!m_tutorialsShowing) {
            return;
        }

        m_screens[m_currTutorialScreenIdx].OnBoardEnteredIdle();
    }

    public virtual void OnBallCollected(int posX, int posY, GameBall ball) {
        if (!m_tutorialsShowing) {
            return;
        }

        m_screens[m_currTutorialScreenIdx].OnBallCollected();
    }

    public virtual void OnModeDescWindowShow() {
        if (!m_tutorialsShowing) {
            return;
        }

        m_screens[m_currTutorialScreenIdx].OnModeDescWindowShow();
    }

    public void OnCompanionSelected() {
        if (!m_tutorialsShowing) {
            return;
        }

        m_screens[m_currTutorialScreenIdx].OnCompanionSelected();
    }

    public virtual void OnCompanionCreatedNow() {
        if (!m_tutorialsShowing) {
            return;
        }

        m_screens[m_currTutorialScreenIdx].OnCompanionCreatedNow();
    }

    public void OnCompanionCharged() {
        if (!m_tutorialsShowing) {
            return;
        }

        m_screens[m_currTutorialScreenIdx].OnCompanionCharged();
    }


    public void OnCompanionUseStarted() {
        if (!m_tutorialsShowing) {
            return;
        }

        m_screens[m_currTutorialScreenIdx].OnCompanionUseStarted();
    }
}
