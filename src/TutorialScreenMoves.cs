/*
 * Appears over a locked board after the mode description window closes by either path. It finishes
 * on the next tap release, or when the window is shown again.
 */
using TDBoardData;
using UnityEngine;

public class TutorialScreenMoves : TutorialScreenBase, ModeDescWindow.Listner {
    
    private bool m_touchDetected;

    /// <summary>
    /// This registration is what lets the window's close callbacks show this screen; Deactivate
    /// clears it again.
    /// </summary>
    public override void Activate() {
        base.Activate();
        ModeDescWindow.Singleton.SetListner(this);
    }

    private void Deactivate() {
        GameBoard.Singleton.SetBoardClickable(true);
        gameObject.SetActive(false);
        ModeDescWindow.Singleton.SetListner(null);
        FinishScreen();
    }

    public void OnModeWindowClosedNormaly() {
        gameObject.SetActive(true);
        GameBoard.Singleton.SetBoardClickable(false);
    }
    
    public void OnModeWindowChooseOther() {
        OnModeWindowClosedNormaly();
    }
    
    protected override void Update() {
        base.UpdateFromManager();
        if (TimeManagerTD.Singleton.IsGamePaused()) {
            return;
        }

        // There is no wait for fingers to lift first, so a touch already down when the screen
        // appears finishes it on release.
        if (m_touchDetected) {
            if (TDClickManager.m_Singleton.NumActiveTouches == 0) {
                Deactivate();
            }
        }
        else {
            m_touchDetected = TDClickManager.m_Singleton.NumActiveTouches > 0;
        }
        
    }
    
    public override void OnBoardEnteredIdle() {
        GameBoard.Singleton.SetBoardClickable(false);
    }

    public override void OnModeDescWindowShow() {
        Deactivate();
    }
}
