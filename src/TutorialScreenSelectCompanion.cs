/*
 * Stays hidden until a companion is charged, then appears over a locked board and finishes when a
 * companion is selected.
 */
using UnityEngine;

public class TutorialScreenSelectCompanion : TutorialScreenBase {


    public override void Activate() {
        base.Activate();
    }

    private void Deactivate() {
        GameBoard.Singleton.SetBoardClickable(true);
        gameObject.SetActive(false);
        FinishScreen();
    }

    /// <summary>
    /// Each charge shows the screen again and relocks the board.
    /// </summary>
    public override void OnCompanionCharged() {
        base.OnCompanionCharged();
        GameBoard.Singleton.SetBoardClickable(false);
        gameObject.SetActive(true);
    }

    public override void OnCompanionSelected() {
        Deactivate();
    }
}
