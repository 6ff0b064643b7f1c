/*
 * A ball that cannot drop and whose combo multiplier grows by one, capped at 9, 0.6 s after each
 * board idle entry. If a collection reached it since the last idle entry, the multiplier instead
 * drops to 1. CollectSelf only sets a flag and keeps the ball on the board. The sprite comes from
 * m_sprites[ComboMul - 1], so the array needs nine entries.
 */
using System.Collections;
using UnityEngine;

public class GameBallGrowingPermanent : GameBall, GameBoard.IEnterIdleStateListener {

  private bool m_wasCollectedOnLastTap = false;

  public Sprite[] m_sprites;
  public Animator m_arrowControler = null;
  public Animator m_ballAnimControler = null;

  public override bool CanDrop {
    get {
      return false;
    }
  }

  public override void Start() {
    GameBoard.Singleton.AddToIdleStateListener(this);
    m_tountEffectsEnabled = false;
    base.Start();

    UpdateSprite();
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

  public void OnEnterIdleState() {
    StartCoroutine(DelayComboMulUpdate(0.6f));
  }

  public override void OnNewSetCollectionStart() {
    base.OnNewSetCollectionStart();
  }


  public override bool CanBeFrozen() {
    return false;
  }

  public override void CollectSelf() {
    m_wasCollectedOnLastTap = true;
  }

  private void UpdateSprite() {
    m_spriteRenderer.sprite = m_sprites[ComboMul - 1];
  }

  private IEnumerator DelayComboMulUpdate(float delayTime) {

    // The collect animation starts before the wait, so it plays while the old multiplier still
    // shows.
    if (m_wasCollectedOnLastTap) {
      m_ballAnimControler.SetTrigger("Collect");
    }

    yield return new WaitForSeconds(delayTime);

    if (m_wasCollectedOnLastTap) {
      ComboMul = 1;
      m_wasCollectedOnLastTap = false;
    } else if (ComboMul >= 9) {
      ComboMul = 9;
    } else {
      ++ComboMul;
      m_arrowControler.SetTrigger("ArrowsUp");
    }

    DecorateIfNeeded();
    UpdateSprite();
  }

} //class
