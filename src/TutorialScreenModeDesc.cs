/*
 * Keeps the board locked and appears once the board and score counter are idle. It finishes as
 * soon as the mode description window is shown.
 */
using UnityEngine;

public class TutorialScreenModeDesc : TutorialScreenBase {
    
   
    public override void Activate() {
        base.Activate();
        GameBoard.Singleton.SetBoardClickable(false);
    }

    private void Deactivate() {
        GameBoard.Singleton.SetBoardClickable(true);
        gameObject.SetActive(false);
        FinishScreen();
    }

    public override void UpdateFromManager() {
        base.UpdateFromManager();
        if (!GameBoard.Singleton.IsBoardBusy() && !HUDTotalScoreCounter.Singleton.IsBusy) {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Relocks the board after each idle, so it stays unclickable for the whole step.
    /// </summary>
    public override void OnBoardEnteredIdle() {
        GameBoard.Singleton.SetBoardClickable(false);
    }

    public override void OnModeDescWindowShow() {
        Deactivate();
    }
}
