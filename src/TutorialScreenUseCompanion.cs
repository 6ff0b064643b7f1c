/*
 * Appears on activation and calls ResupplyCompanions, then unlocks the board and finishes as soon
 * as a companion use starts.
 */
using UnityEngine;

public class TutorialScreenUseCompanion : TutorialScreenBase {

    public override void Activate() {
        base.Activate();
        gameObject.SetActive(true);
        GameCompanionManager.Singleton.ResupplyCompanions();
    }

    private void Deactivate() {
        GameBoard.Singleton.SetBoardClickable(true);
        gameObject.SetActive(false);
        FinishScreen();
    }


    public override void OnCompanionUseStarted() {
        Deactivate();
    }
}
