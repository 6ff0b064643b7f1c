/*
 * A ball that cannot drop and whose combo multiplier falls by one, down to 1, 0.4 s after each
 * board idle entry. If a collection reached it since the last idle entry, the multiplier instead
 * snaps back to its starting value. CollectSelf only records the collection and keeps the ball on
 * the board. The sprite comes from m_sprites[ComboMul - 1], so the array needs an entry for every
 * value from 1 up to the starting multiplier.
 */
using System.Collections;
using UnityEngine;

public class GameBallDecreasingPermanent : GameBall, GameBoard.IEnterIdleStateListener {

  public Sprite[] m_sprites;

  public Animator m_arrowControler = null;
  public Animator m_comboMulControler = null;

  private bool m_wasCollectedOnLastTap = false;
  private int m_baseComboMul = 1;

  public override bool CanDrop {
    get {
      return false;
    }
  }

  public override void Start() {
    GameBoard.Singleton.AddToIdleStateListener(this);
    m_tountEffectsEnabled = false;
    base.Start();

    // The multiplier is read after base.Start and becomes the value restored after a collection.
    m_baseComboMul = ComboMul;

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
    if (m_wasCollectedOnLastTap) {
      // The collect animation fires at the idle entry, before the delayed reset.
      m_comboMulControler.SetTrigger("Collect");
    }

    StartCoroutine(DelayComboMulUpdate(0.4f));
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
    yield return new WaitForSeconds(delayTime);

    if (m_wasCollectedOnLastTap) {

      ComboMul = m_baseComboMul;
      m_wasCollectedOnLastTap = false;

    } else if (ComboMul > 1) {
      --ComboMul;
      m_arrowControler.SetTrigger("ArrowsDown");
    }

    DecorateIfNeeded();
    UpdateSprite();
  }

} //class
