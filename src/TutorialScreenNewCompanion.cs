/*
 * Shows a message shortly after a companion is created. OnCompanionCreatedNow locks the board and
 * arms a timer, and UpdateFromManager counts the timer down and switches this object on. The
 * object's own Update then closes the screen after a tap.
 */
using UnityEngine;

public class TutorialScreenNewCompanion : TutorialScreenBase {

    private bool m_touchDetected;
    private bool m_touchDetectionStarted;
    /// <summary>
    /// Delay in seconds from creation to showing. It is never reset, so a second creation shows the
    /// screen on the next frame.
    /// </summary>
    private float m_timeTillActivate = 0.5f;
    private bool m_activateInTime;


    public override void Activate() {
        base.Activate();
    }

    public override void OnCompanionCreatedNow() {
        base.OnCompanionCreatedNow();
        m_activateInTime = true;
        GameBoard.Singleton.SetBoardClickable(false);
    }

    public override void UpdateFromManager() {
        base.UpdateFromManager();
        if (!m_activateInTime) {
            return;
        }
        m_timeTillActivate -= Time.deltaTime;
        if (m_timeTillActivate < 0f) {
            m_activateInTime = false;
            gameObject.SetActive(true);
        }
    }

    protected override void Update() {
        base.Update();

        if (TimeManagerTD.Singleton.IsGamePaused()) {
            return;
        }

        
        // Waits for all touches to end, then for a new touch, and closes on its release.
        if (!m_touchDetectionStarted) {
            m_touchDetectionStarted = TDClickManager.m_Singleton.NumActiveTouches == 0;
        }
        else {
            if (m_touchDetected) {
                if (TDClickManager.m_Singleton.NumActiveTouches == 0) {
                    Deactivate();
                }
            }
            else {
                m_touchDetected = TDClickManager.m_Singleton.NumActiveTouches > 0;
            }
        }
    }

    private void Deactivate() {
        GameBoard.Singleton.SetBoardClickable(true);
        gameObject.SetActive(false);
        FinishScreen();
    }
}
