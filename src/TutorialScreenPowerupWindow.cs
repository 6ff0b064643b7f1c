/*
 * Appears over a locked board once the board and score counter are idle. It finishes as soon as
 * m_topController reports its globes visible.
 */
using UnityEngine;

public class TutorialScreenPowerupWindow : TutorialScreenBase {
    
    public TopHUDController m_topController;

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

        // This is checked every frame while the screen is current, whether or not it has appeared
        // yet. Visible globes can therefore finish the screen before it is ever shown.
        if (m_topController.GlobesVisible) {
            Deactivate();
        }
    }

    public override void OnBoardEnteredIdle() {
        GameBoard.Singleton.SetBoardClickable(false);
    }
}
