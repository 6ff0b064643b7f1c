/*
 * A brick that counts board idle entries and, on every m_movesTillFreeze-th one, freezes the
 * surrounding balls that can be frozen and are not frozen yet. The countdown also drives two
 * particle effects: idle emission while more than one move remains, and charged emission on the
 * last one. Nothing counts once the game mode reports the game finished.
 */
using UnityEngine;
using System.Collections;

public class GameBallBrickFreezing : GameBallBrick {

  public int m_movesTillFreeze = 5;

  private int m_movesTillFreezeLeft = 0;

  public ParticleSystem m_idleEffect;
  public ParticleSystem m_chargedEffect;
  public Transform m_freezeEffectPrefab;

  public override void Start() {
    base.Start();
    m_movesTillFreezeLeft = m_movesTillFreeze;
    UpdateVisualization();
  }

  public override void OnBoardEnteredIdle() {
    base.OnBoardEnteredIdle();

    if (GameModeManager.Singleton.CurrGameMode.GameFinished) {
      return;
    }

    // With m_movesTillFreeze at 5, the count goes 4, 3, 2, 1 and then 0. At 0 it starts the freeze
    // and resets to 5, so the charged effect shows for exactly one move before each freeze.
    --m_movesTillFreezeLeft;
    if (m_movesTillFreezeLeft <= 0) {
      m_movesTillFreezeLeft = m_movesTillFreeze;
      StartCoroutine(PerformFreezeSequence());
    }
    UpdateVisualization();
  }

  private void PlayFreezeEffects() {
    Instantiate(m_freezeEffectPrefab, transform.position, Quaternion.identity);
    SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.DestroBrickFreezeEffect, 1, true);
  }

  private void UpdateVisualization() {
    m_idleEffect.enableEmission = m_movesTillFreezeLeft > 1;
    m_chargedEffect.enableEmission = (m_movesTillFreezeLeft == 1);
  }

  private IEnumerator PerformFreezeSequence() {
    // Clicks stay blocked from the effect start until the neighbours are frozen, so the increase
    // and the decrease must stay paired.
    GameBoard.Singleton.IncreaseNoClickabilityCounter();

    //play effects
    PlayFreezeEffects();

    yield return new WaitForSeconds(0.6f);

    FreezeBricksAround();

    GameBoard.Singleton.DecreaseNoClickabilityCounter();
  }

  private void FreezeBricksAround() {
    // Cells off the board are skipped inside FreezeBrick, so a corner brick reaches at most three
    // neighbours.
    FreezeBrick(BoardPos.x - 1, BoardPos.z - 1);
    FreezeBrick(BoardPos.x - 1, BoardPos.z + 1);
    FreezeBrick(BoardPos.x - 1, BoardPos.z);
    FreezeBrick(BoardPos.x + 1, BoardPos.z - 1);
    FreezeBrick(BoardPos.x + 1, BoardPos.z + 1);
    FreezeBrick(BoardPos.x + 1, BoardPos.z);
    FreezeBrick(BoardPos.x, BoardPos.z - 1);
    FreezeBrick(BoardPos.x, BoardPos.z + 1);
  }

  private void FreezeBrick(int x, int y) {
    if (!GameBoardMath.Singleton.IsOnBoard(x, y)) {
      return;
    }

    GameBall ball = GameBoard.Singleton.GetBallOnPos(new Point2(x, y));
    if (ball == null) {
      return;
    }

    if (!ball.CanBeFrozen()) {
      return;
    }

    if (ball.IsFrozen()) {
      return;
    }

    ball.Freez();
  }

} //class
