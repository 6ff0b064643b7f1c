/*
 * Shows a message over a locked board that closes on a tap, or closes by itself after
 * m_timeTillAutoClose seconds.
 */
using UnityEngine;

public class TutorialScreenCloseAfterTap : TutorialScreenBase {

    private bool m_touchDetected;
    private bool m_touchDetectionStarted;
    /// <summary>
    /// Taps are ignored for this many seconds of active, unpaused time.
    /// </summary>
    private float m_touchDetectionDelay = 1f;

    public float m_timeTillAutoClose = 4f;
    public bool m_enableAutoClose = true;

    public override void Activate() {
        base.Activate();
        GameBoard.Singleton.SetBoardClickable(false);
    }

    private void Deactivate() {
        GameBoard.Singleton.SetBoardClickable(true);
        gameObject.SetActive(false);
        FinishScreen();
    }

    /// <summary>
    /// The screen appears once the board and score counter are idle, and the board is relocked on
    /// every frame this check passes.
    /// </summary>
    public override void UpdateFromManager() {
        base.UpdateFromManager();
        if (!GameBoard.Singleton.IsBoardBusy() && !HUDTotalScoreCounter.Singleton.IsBusy) {
            gameObject.SetActive(true);
            GameBoard.Singleton.SetBoardClickable(false);
        }
    }
    

    protected override void Update() {
        base.Update();
        if (TimeManagerTD.Singleton.IsGamePaused()) {
            return;
        }

        // The countdown runs only while this object is active and the game is not paused.
        if (m_enableAutoClose) {
            m_timeTillAutoClose -= Time.deltaTime;
            if (m_timeTillAutoClose < 0f) {
                Deactivate();
                return;
            }
        }

        if (m_touchDetectionDelay > 0f) {
            m_touchDetectionDelay -= Time.deltaTime;
        }
        else {
            // Touch watching first waits for all fingers to lift, then for a touch, and closes on
            // its release. A finger already down when the delay ends cannot close the screen.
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
    }

    public override void OnBoardEnteredIdle() {
        GameBoard.Singleton.SetBoardClickable(false);
    }

    public override void OnModeDescWindowShow() {
        Deactivate();
    }
}
