/*
 * Asks the player to collect one ball from a fixed block of cells. The board is locked on
 * activation, the block is unlocked each time the board goes idle, and the first ball collected
 * finishes the screen.
 */
using System.Collections.Generic;
using TDBoardData;
using UnityEngine;

public class TutorialScreenCollectUniversal : TutorialScreenBase {
    

    public override void Activate() {
        base.Activate();
        GameBoard.Singleton.SetBoardClickable(false);
    }

    private void InitializeTapableStars() {
        GameBoard.Singleton.SetBoardClickable(false);

        // Ten cells: x 2 to 5 in rows z 0 and 1, plus (2,2) and (2,3).
        List<Point2> points = new List<Point2>(20);

        points.Add(new Point2(2, 0));
        points.Add(new Point2(3, 0));
        points.Add(new Point2(4, 0));
        points.Add(new Point2(5, 0));


        points.Add(new Point2(2, 1));
        points.Add(new Point2(3, 1));
        points.Add(new Point2(4, 1));
        points.Add(new Point2(5, 1));


        points.Add(new Point2(2, 2));
        points.Add(new Point2(2, 3));

        EnableTapsOnStars(points);
    }

    private void Deactivate() {
        GameBoard.Singleton.SetBoardClickable(true);
        gameObject.SetActive(false);
        FinishScreen();
    }

    /// <summary>
    /// Each point indexes OrderedBalls as [x, z], so every point must lie inside the board grid.
    /// </summary>
    private void EnableTapsOnStars(List<Point2> points) {
        for (int i = 0; i < points.Count; i++) {
            GameBoard.Singleton.OrderedBalls[points[i].x, points[i].z].SetClickable(true);
        }
    }

    public override void OnBoardEnteredIdle() {
        InitializeTapableStars();
    }

    public override void OnBallCollected() {
        Deactivate();
    }

    /// <summary>
    /// The screen is shown only when the board and the score counter are both idle.
    /// </summary>
    public override void UpdateFromManager() {
        base.UpdateFromManager();
        if(!GameBoard.Singleton.IsBoardBusy() && !HUDTotalScoreCounter.Singleton.IsBusy) {
            gameObject.SetActive(true);
        }
    }
}
