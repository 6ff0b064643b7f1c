/*
 * A ball that cannot drop and that moves one cell in its wandering direction on each
 * OnNeighbourBallCollected call. Down and Up step along x, while Left and Right step along z. At
 * coordinate 0 or 6 on that axis, or when a permanent ball is in the way, it reverses direction
 * and stays put for that call. A move swaps it with the ball in the next cell through
 * GameBoard.SwitchBallsOnBoard.
 */
using UnityEngine;

public class GameBallWandering : GameBall {

  public ConnectionDir m_wanderingDirection;

  public override bool CanDrop {
    get {
      return false;
    }
  }

  public override void Start() {
    m_tountEffectsEnabled = false;
    base.Start();
  }

  public override bool HandleMouseDown(TDClickManager.CTouch touch_info) {
    if (GameBoard.Singleton.IsBoardBusy()) {
      return true;
    }

    //level done so nothing can be done
    if (TDLevelManager.m_Singleton.LevelFinished) {
      return true;
    }


    //if there is a companion on the board than just point it
    if (GameCompanionManager.Singleton.IsSelected) {
      GameCompanionManager.Singleton.OnBallTappedWhileSelected(m_boardPos.x, m_boardPos.z);
      return true;
    } //if

    return true;
  }

  public override void OnNeighbourBallCollected(GameBall setBall, GameBall neighbourBall) {
    base.OnNeighbourBallCollected(setBall, neighbourBall);

    Point2 nextPos = new Point2(0, 0);
    // Take a ball going Right at z 5: the first call moves it to z 6. The next call flips it to
    // Left and it stays. The call after that moves it back to z 5.
    if (m_wanderingDirection == ConnectionDir.Down) {

      //first or last ball
      if (m_boardPos.x == 0) {
        SwitchToOppositeDirection();
        return;
      }
      nextPos = new Point2(m_boardPos.x - 1, m_boardPos.z);
    } else if (m_wanderingDirection == ConnectionDir.Up) {
      if (m_boardPos.x == 6) {
        SwitchToOppositeDirection();
        return;
      }
      nextPos = new Point2(m_boardPos.x + 1, m_boardPos.z);
    } else if (m_wanderingDirection == ConnectionDir.Left) {
      if (m_boardPos.z == 0) {
        SwitchToOppositeDirection();
        return;
      }
      nextPos = new Point2(m_boardPos.x, m_boardPos.z - 1);
    } else if (m_wanderingDirection == ConnectionDir.Right) {
      if (m_boardPos.z == 6) {
        SwitchToOppositeDirection();
        return;
      }
      nextPos = new Point2(m_boardPos.x, m_boardPos.z + 1);
    }

    // A permanent ball in the next cell is never swapped; the ball only turns around.
    if (GameBoard.Singleton.m_orderedBalls[nextPos.x, nextPos.z].isPermanent) {
      SwitchToOppositeDirection();
      return;
    }

    GameBoard.Singleton.SwitchBallsOnBoard(m_boardPos, nextPos);

  }

  /// <summary>
  /// Directions other than the four handled here are left unchanged.
  /// </summary>
  public void SwitchToOppositeDirection() {
    if (m_wanderingDirection == ConnectionDir.Down) {
      m_wanderingDirection = ConnectionDir.Up;
    } else if (m_wanderingDirection == ConnectionDir.Up) {
      m_wanderingDirection = ConnectionDir.Down;
    } else if (m_wanderingDirection == ConnectionDir.Left) {
      m_wanderingDirection = ConnectionDir.Right;
    } else if (m_wanderingDirection == ConnectionDir.Right) {
      m_wanderingDirection = ConnectionDir.Left;
    }
  }

} //class
