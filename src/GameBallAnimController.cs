/*
 * Drives a ball's Animator from gameplay events through a small state machine. Each event sets the
 * state and fires the matching trigger. While the ball is idle, Update counts down a timer and,
 * when it runs out, fires a random trigger from m_animTriggerNames. Frozen blocks the falling and
 * landing events until OnBallUnfrozen returns the ball to idle.
 */
using UnityEngine;

public class GameBallAnimController : MonoBehaviour {

  public string[] m_animTriggerNames = null;
  private float m_timeTillNextFun = 99f;
  public float m_funAnimIntervalMin = 5.3f;
  public float m_funAnimIntervalMax = 10f;

  public string m_startFallingTriggerName = "StartFalling";
  public string m_landTriggerName = "Land";
  public string m_collectTriggerName = "Collect";
  public string m_idleTriggerName = "StartIdle";
  public string m_frozenTriggerName = "StartFrozen";

  private Animator m_animator = null;

  public bool m_playCrazyAnim = true;

  private enum EState {
    Idle,
    Falling,
    Collecting,
    Frozen
  }

  private EState m_state = EState.Idle;

  void Awake() {
    m_animator = GetComponent<Animator>();
    // Each ball gets a playback speed between 0.9 and 1.1, so the balls' animations drift apart.
    m_animator.speed = Random.Range(0.9f, 1.1f);
  }

  void Start() {
    // The first delay is drawn from 0 rather than from the minimum, so a ball can play its first
    // random animation almost at once.
    m_timeTillNextFun = Random.Range(0, m_funAnimIntervalMax);
  }

  void Update() {
    // The countdown pauses in every non-idle state.
    if (m_state != EState.Idle) {
      return;
    } //if

    m_timeTillNextFun -= Time.deltaTime;

    if (m_timeTillNextFun < 0.0f && m_playCrazyAnim) {
      m_timeTillNextFun = Random.Range(m_funAnimIntervalMin, m_funAnimIntervalMax);
      m_animator.SetTrigger(m_animTriggerNames[Random.Range(0, m_animTriggerNames.Length)]);
    } //if

  }

  public void OnBallStartedFalling() {
    if (m_state == EState.Frozen) {
      return;
    }
    m_state = EState.Falling;
    m_animator.SetTrigger(m_startFallingTriggerName);
  }

  public float PlayCollectAnim() {
    m_state = EState.Collecting;
    m_animator.SetTrigger(m_collectTriggerName);
    return GetStandardCollectAnimLength();
  }

  public static float GetStandardCollectAnimLength() {
    return 0.3f;
  }

  public void OnBallFrozen() {
    m_state = EState.Frozen;
    m_animator.SetTrigger(m_frozenTriggerName);
  }

  public void OnBallUnfrozen() {
    m_state = EState.Idle;
    m_animator.SetTrigger(m_idleTriggerName);
  }

  public void OnBallLanded() {
    if (m_state == EState.Frozen) {
      return;
    }
    m_state = EState.Idle;
    m_animator.SetTrigger(m_landTriggerName);

    // A landing with under 2 seconds left adds 2 seconds, so 0.5 becomes 2.5 and a random
    // animation does not fire right on top of the land trigger.
    if (m_timeTillNextFun < 2.0f) {
      m_timeTillNextFun += 2.0f;
    }
  }

} //class
