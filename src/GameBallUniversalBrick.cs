using UnityEngine;

/// <summary>
/// Fixed piece that is never removed by collection; collecting it only plays its collect animation.
/// </summary>
public class GameBallUniversalBrick : GameBall {

  public Animator m_ballAnimControler = null;

  public override bool CanDrop {
    get {
      return false;
    }
  }

  public override void Start() {
    // The animator is taken from the children at start, replacing any value set in the inspector.
    m_ballAnimControler = GetComponentInChildren<Animator>();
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

  public override void OnNewSetCollectionStart() {
    base.OnNewSetCollectionStart();
  }

  public override bool CanBeFrozen() {
    return false;
  }

  public override void CollectSelf() {
    m_ballAnimControler.SetTrigger("Collect");
  }

} //class
