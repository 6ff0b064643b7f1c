/*
 * Has the player tap one ball. Activation locks the board, optionally blocks bonus creation, and
 * unlocks a set of cells, which are unlocked again after every board idle. The first ball
 * collected finishes the step.
 */
using System.Collections.Generic;
using TDBoardData;
using UnityEngine;

public class TutorialScreenTapStars : TutorialScreenBase {

    public bool m_doNotUseDefaultStars;
    /// <summary>
    /// These cells replace the built-in ones only when m_doNotUseDefaultStars is set.
    /// </summary>
    public Point2[] m_starsToEnable;
    public bool m_blockUniversals = true;

    public override void Activate() {
        base.Activate();
        GameBoard.Singleton.SetBoardClickable(false);
        // This class never clears the block; TutorialScreenCreateUniversal sets
        // BlockBonusesCreation back to false when its board goes idle.
        if(m_blockUniversals) {
            GameBoard.Singleton.BlockBonusesCreation = true;
        }

        EnableTapsOnStars();
    }

    private void Deactivate() {
        GameBoard.Singleton.SetBoardClickable(true);
        gameObject.SetActive(false);
        FinishScreen();
    }

    private void EnableTapsOnStars() {
        List<Point2> points = new List<Point2>(20);

        if (m_doNotUseDefaultStars) {
            for (int i = 0; i < m_starsToEnable.Length; i++) {
                points.Add(m_starsToEnable[i]);
            }
        }
        else {
            // Ten default cells: the whole row z 2 for x 0 to 5, plus x 2 and 3 in rows z 3 and 4.
            points.Add(new Point2(0, 2));
            points.Add(new Point2(1, 2));
            points.Add(new Point2(2, 2));
            points.Add(new Point2(3, 2));
            points.Add(new Point2(4, 2));
            points.Add(new Point2(5, 2));
            points.Add(new Point2(2, 3));
            points.Add(new Point2(3, 3));
            points.Add(new Point2(2, 4));
            points.Add(new Point2(3, 4));
        }


        for (int i = 0; i < points.Count; i++) {
            GameBoard.Singleton.OrderedBalls[points[i].x, points[i].z].SetClickable(true);
        }
    }

    public override void OnBoardEnteredIdle() {
        gameObject.SetActive(true);
        GameBoard.Singleton.SetBoardClickable(false);
        EnableTapsOnStars();
    }

    public override void OnBallCollected() {
        Deactivate();
    }
}
