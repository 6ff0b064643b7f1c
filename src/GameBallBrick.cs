/*
 * A brick that cannot drop and that handles a tap only by forwarding it to a selected companion.
 * It keeps a life count, shown by a sprite from m_lifeVisualizations. The first neighbour
 * collection within a set collection costs one life, and at zero lives the brick collects itself.
 * OnNewSetCollectionStart clears the per-collection flag, so each set can take at most one life.
 * Bricks flagged isPermanent lose no lives.
 */
using System.Collections;
using UnityEngine;

public class GameBallBrick : GameBall {

  public Sprite[] m_lifeVisualizations;
  private int m_numLifesLeft = 3;

  private bool m_lifeLostInCurrentCollection = false;

  public override bool CanDrop {
    get {
      return false;
    }
  }

  public override void Start() {
    m_tountEffectsEnabled = false;
    base.Start();
  }

  /// <summary>
  /// Every path returns true, so a tap on the brick is reported as handled even when the board is
  /// busy.
  /// </summary>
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

  /// <summary>
  /// Each flip is applied on a coin toss when its flag is set, by negating that axis of the
  /// renderer's local scale. randomVis picks any sprite from the life array.
  /// </summary>
  private void RandomizeVisualizationForPermanentBrick(bool flipX, bool flipY, bool randomVis) {
    float fScaleX = 1f;
    float fScaleY = 1f;
    if (flipX && Random.Range(0, 2) == 1) {
      fScaleX = -1.0f;
    }
    if (flipY && Random.Range(0, 2) == 1) {
      fScaleY = -1.0f;
    }
    if (randomVis) {
      int newVis = Random.Range(0, m_lifeVisualizations.Length);
      this.m_spriteRenderer.sprite = m_lifeVisualizations[newVis];
    }

    var newScale = this.m_spriteRenderer.transform.localScale;
    newScale.x *= fScaleX;
    newScale.y *= fScaleY;
    this.m_spriteRenderer.transform.localScale = newScale;
  }

  public virtual void InitializeNumLifes(int numLifes) {
    // Non-permanent bricks given zero or fewer lives are raised to 1. Permanent ones keep the
    // given count.
    if (!isPermanent && numLifes <= 0) {
      Debug.Log("!!!!!!!!!!!!!!Ball Brick should not have 0 lifes!!!");
      numLifes = 1;
    }
    m_numLifesLeft = numLifes;
    UpdateLifeVisualization();
  }

  private void UpdateLifeVisualization() {
    //for permanent
    if (m_tpe == Tpe.PermanentBrick) {
      return;
    } //if


    // The sprite index is lives minus one, clamped at both ends. For example, 3 lives with a
    // 2-sprite array shows the last sprite, and 0 lives shows the first.
    int currentSpriteID = m_numLifesLeft - 1;
    if (currentSpriteID < 0) {
      currentSpriteID = 0;
    }

    if (currentSpriteID >= m_lifeVisualizations.Length) {
      m_spriteRenderer.sprite = m_lifeVisualizations[m_lifeVisualizations.Length - 1];
    } else {
      m_spriteRenderer.sprite = m_lifeVisualizations[currentSpriteID];
    }

  } //func

  public override void OnNewSetCollectionStart() {
    base.OnNewSetCollectionStart();
    m_lifeLostInCurrentCollection = false;
  }

  public override void OnNeighbourBallCollected(GameBall setBall, GameBall neighbourBall) {
    base.OnNeighbourBallCollected(setBall, neighbourBall);

    //already resolved
    if (m_numLifesLeft == 0) {
      return;
    }

    if (isPermanent) {
      return;
    }

    // One life per collection, however many of its neighbours the set takes.
    if (m_lifeLostInCurrentCollection) {
      return;
    }
    m_lifeLostInCurrentCollection = true;

    m_numLifesLeft--;
    GameBoard.Singleton.OnDestroyableBrickLifeLost();
    if (m_numLifesLeft <= 0) {
      CollectSelf();
    } else {

      // The sprite change waits the standard collect animation length of 0.3 s before it plays the
      // effect and shows the lower life count.
      StartCoroutine(PlayLifeDecreaseVisualizationDelayed(GameBallAnimController.GetStandardCollectAnimLength()));
    } //if
  }

  private IEnumerator PlayLifeDecreaseVisualizationDelayed(float delay) {
    yield return new WaitForSeconds(delay);
    PlayCollectionFX();
    UpdateLifeVisualization();
  }

  public override bool CanBeFrozen() {
    return false;
  }

} //clsss
