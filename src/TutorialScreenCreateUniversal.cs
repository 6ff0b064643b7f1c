/*
 * Locks the board on activation. On each board idle it unlocks only the four cells at x 1, z 0 to
 * 3, and it finishes as soon as a ball is collected.
 */
using System.Collections.Generic;
using TDBoardData;
using UnityEngine;

public class TutorialScreenCreateUniversal : TutorialScreenBase {

    public override void Activate() {
        base.Activate();
        GameBoard.Singleton.SetBoardClickable(false);
    }

    private void InitializeTapableStars() {
        GameBoard.Singleton.SetBoardClickable(false);

        List<Point2> points = new List<Point2>(20);


        points.Add(new Point2(1, 0));
        points.Add(new Point2(1, 1));
        points.Add(new Point2(1, 2));
        points.Add(new Point2(1, 3));

        EnableTapsOnStars(points);
    }

    private void Deactivate() {
        GameBoard.Singleton.SetBoardClickable(true);
        gameObject.SetActive(false);
        FinishScreen();
    }

    private void EnableTapsOnStars(List<Point2> points) {
        for (int i = 0; i < points.Count; i++) {
            GameBoard.Singleton.OrderedBalls[points[i].x, points[i].z].SetClickable(true);
        }
    }

    public override void OnBoardEnteredIdle() {
        // Lifts the bonus-creation block that TutorialScreenTapStars sets when m_blockUniversals
        // is on, so bonuses can form again from here on.
        GameBoard.Singleton.BlockBonusesCreation = false;
        InitializeTapableStars();
    }

    public override void OnBallCollected() {
        Deactivate();
    }

    /// <summary>
    /// The screen is shown only after the board and the score counter are idle.
    /// </summary>
    public override void UpdateFromManager() {
        base.UpdateFromManager();
        if (!GameBoard.Singleton.IsBoardBusy() && !HUDTotalScoreCounter.Singleton.IsBusy) {
            gameObject.SetActive(true);
        }
    }
}
