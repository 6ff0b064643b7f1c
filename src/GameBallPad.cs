/*
 * A draggable coloured ball on the pad board. A tap starts a drag in which the ball follows the
 * pointer. Each time the pointer enters a new cell, the balls on the cell path from the old cell
 * to the new one each rotate one cell back, and the board map records the dragged ball at the new
 * cell. The drag ends on release, when the move suppressor rejects a cell, or when the game mode's
 * total drag time runs out, and GameBoardPad.OnBallFinishedDrag is then called. Falling, rotating
 * and fading run as states that end in Update or through the listener callbacks.
 */
using UnityEngine;

public class GameBallPad : IClickableObject, AlphaAnim.Listner, RotateAroundAnim.Listner {

  /// <summary>
  /// Lets another object veto a drag into a cell; a false answer ends the drag at once.
  /// </summary>
  public interface IMoveSupressor {

    bool CanDragToPos(int x, int z, GameBallPad ball);

  } //interface

  public Tpe m_tpe = Tpe.Count;

  private Point2 m_boardPos = new Point2();

  private int m_draggTouchId;

  private enum State {
    FallingDown,
    Idle,
    Dragged,
    AnimatingToPosition,
    AnimatingCollected
  }

  /// <summary>
  /// IsBusy is true in every state other than Idle.
  /// </summary>
  private State m_state = State.Idle;

  public SpriteRenderer m_spriteRenderer;
  public SpriteRenderer m_currDragVis;
  public Transform m_currFieldDragVis;

  public RotateAroundAnim m_animToPosition;
  public RotateAroundAnim m_animToPositionDragVis;
  public AlphaAnim m_animCollect;

  /// <summary>
  /// This value is reset when a drag starts and grows only after the drag first changes cell.
  /// </summary>
  public float m_dragTime = 0f;
  public Transform m_dragTimerPlace;
  public HUDToWorldObject m_dragTimerPrefab;
  private HUDToWorldObject m_createdDragTimer;

  public Color m_boardActionColor = Color.white;

  private Vector3 m_lastDragPosition = Vector3.zero;

  /// <summary>
  /// This stays false until the drag first changes cell. Only then does the game mode get
  /// OnBallMoveStarted and the drag time start counting.
  /// </summary>
  private bool m_dragTimeCountEnabled = false;

  private IMoveSupressor m_moveSupressor = null;

  public enum Tpe {
    Red,
    Blue,
    Yellow,
    Green,
    Violet,
    LightBlue,

    Count
  }

  public Tpe Type {
    get {
      return m_tpe;
    }
  }

  public Point2 BoardPos {
    get {
      return m_boardPos;
    }
  }

  public bool IsBusy {
    get {
      return m_state != State.Idle;
    }
  }

  public override void Awake() {
    base.Awake();
  }

  public override void Start() {
    base.Start();

    m_currDragVis.gameObject.SetActive(false);
    m_currFieldDragVis.gameObject.SetActive(false);
  }

  public override void OnDestroy() {
    DestroyDragTimer();
    base.OnDestroy();
  }

  void Update() {
    if (m_state == State.FallingDown) {
      UpdateFallingDown();
    }
  }

  public void Initalize(int boardX, int boardY) {
    m_boardPos.x = boardX;
    m_boardPos.z = boardY;
  }

  public void DestroySelf() {
    GameBoardPad.Singleton.SetBallOnPos(null, m_boardPos);
    Destroy(gameObject);
  }

  public void TeleportToPosition(int x, int y) {
    m_boardPos.x = x;
    m_boardPos.z = y;
    GameBoardPad.Singleton.SetBallOnPos(this, m_boardPos);
    transform.position = GameBoardMathPad.Singleton.GetPointPos(x, y);
  }

  public void CollectSelf() {
    m_state = State.AnimatingCollected;
    m_animCollect.StartAnim(this);
  }

  public void OnAlphaAnimFinished() {
    m_state = State.Idle;
    GameBoardPad.Singleton.SetBallOnPos(null, m_boardPos);
    Destroy(gameObject);
  }

  public void StartFallingDownFrom(int fallDownLane) {
    m_state = State.FallingDown;
    // The ball is placed in its column at row 5 plus the lane index; UpdateFallingDown then moves
    // it to its cell.
    transform.position = GameBoardMathPad.Singleton.GetPointPos(m_boardPos.x, 5 + fallDownLane);
  }

  public void StartFallingDownTo(int posX, int posY) {
    // The old cell is cleared before the move so the ball is never registered at two cells.
    GameBoardPad.Singleton.SetBallOnPos(null, m_boardPos);
    Initalize(posX, posY);
    GameBoardPad.Singleton.SetBallOnPos(this, m_boardPos);
    m_state = State.FallingDown;
  }

  private void UpdateFallingDown() {
    Vector3 target = GameBoardMathPad.Singleton.GetPointPos(m_boardPos.x, m_boardPos.z);
    Vector3 diff = target - transform.position;
    float diffLength = diff.magnitude;
    Vector3 dir = diff.normalized;
    // The ball moves at 500 units per second and snaps onto the target, turning Idle, when the gap
    // is shorter than a step. At 60 fps a step is about 8.3 units, so a 20-unit gap takes three
    // frames.
    float currStep = 500f * Time.deltaTime;

    if (currStep > diffLength) {
      currStep = diffLength;
      m_state = State.Idle;
    }
    transform.position = transform.position + dir * currStep;
  }

  public void AnimateToPosition(Point2 point, bool direction) {

    // A new move during a running rotation first snaps that rotation to its end, so the previous
    // target is reached before the next one starts.
    if (m_state == State.AnimatingToPosition) {
      ForceFinishAnimToPosState();
    } //if
    m_state = State.AnimatingToPosition;
    StartAnimToPositionAnim(m_boardPos, point, direction, m_animToPosition, this);

    //change logical board position
    GameBoardPad.Singleton.ChangeBallPos(m_boardPos, point);
    m_boardPos = point;
  }

  private void StartAnimToPositionAnim(Point2 from, Point2 to, bool direction, RotateAroundAnim anim, RotateAroundAnim.Listner listner) {
    anim.transform.position = GameBoardMathPad.Singleton.GetPointPos(from.x, from.z).ToXYZNormal(anim.transform.position.z);
    // The ball turns half a circle around the midpoint of the two cells in 0.15 s; direction only
    // flips the sign of the angle.
    Vector2 center = (GameBoardMathPad.Singleton.GetPointPos(to.x, to.z) + GameBoardMathPad.Singleton.GetPointPos(from.x, from.z)) * 0.5f;
    float rotAngle = 180f;
    if (direction) {
      rotAngle = -rotAngle;
    }
    anim.RotateAround(rotAngle, center, 0.15f, listner);
  }

  private void ForceFinishAnimToPosState() {
    m_animToPosition.FinishRotation();
    transform.position = GameBoardMathPad.Singleton.GetPointPos(m_boardPos.x, m_boardPos.z);
    m_state = State.Idle;
  }

  public void OnRotateAnimFinished() {
    m_state = State.Idle;
    transform.position = GameBoardMathPad.Singleton.GetPointPos(m_boardPos.x, m_boardPos.z);
  }

  private void StartDrag(TDClickManager.CTouch touch_info) {
    m_dragTimeCountEnabled = false;
    m_state = State.Dragged;
    m_dragTime = 0.0f;
    m_lastDragPosition = GetPointedPos(touch_info.position);
    m_draggTouchId = touch_info.touch_id;
    m_currFieldDragVis.gameObject.SetActive(true);
    m_currFieldDragVis.transform.localPosition = Vector3.zero;
    // The field marker is placed on the ball and then detached, so it stays at the cell while the
    // ball follows the pointer.
    m_currFieldDragVis.transform.parent = null;

    transform.position = m_lastDragPosition;
    m_currDragVis.gameObject.SetActive(true);
    m_spriteRenderer.gameObject.SetActive(false);

    UpdateDrag(touch_info);
  }

  private void FinishDrag() {
    DestroyDragTimer();

    m_state = State.Idle;
    m_spriteRenderer.color = Color.white;
    m_currFieldDragVis.gameObject.SetActive(false);
    // Re-parenting makes the marker follow the ball again.
    m_currFieldDragVis.transform.parent = transform;
    SetPosition(transform, GameBoardMathPad.Singleton.GetPointPos(m_boardPos.x, m_boardPos.z));

    m_currDragVis.gameObject.SetActive(false);
    m_spriteRenderer.gameObject.SetActive(true);

    GameBoardPad.Singleton.OnBallFinishedDrag();
  }

  public override bool HandleMouseDown(TDClickManager.CTouch touch_info) {
    if (GameBoardPad.Singleton.IsBoardBusy()) {
      return true;
    }

    //level done so nothing can be done
    if (TDLevelManager.m_Singleton.LevelFinished) {
      return true;
    }

    StartDrag(touch_info);
    return true;
  }

  public override bool HandleMouseDrag(TDClickManager.CTouch touch_info) {
    // Events while not dragging, or from another touch, are ignored, and false is returned in
    // every case.
    if (m_state != State.Dragged) {
      return false;
    }

    if (touch_info.touch_id != m_draggTouchId) {
      return false;
    }

    UpdateDrag(touch_info);
    return false;
  }

  public override bool HandleMouseUp(TDClickManager.CTouch touch_info) {
    if (m_state != State.Dragged) {
      return false;
    }

    if (touch_info.touch_id != m_draggTouchId) {
      return false;
    }

    FinishDrag();

    return false;
  }

  private Vector3 GetPointedPos(Vector2 screenPoint) {
    var pointedPos = GameCameraLogic.m_Singleton.GetCamera().ScreenPointToRay(screenPoint).origin;
    // The ball keeps its own depth, so only x and y follow the pointer.
    pointedPos.z = transform.position.z;
    return pointedPos;
  }

  private void UpdateDrag(TDClickManager.CTouch touch_info) {
    if (touch_info.touch_id != m_draggTouchId) {
      return;
    }

    Vector3 pointedPos = GetPointedPos(touch_info.position);
    pointedPos = GameBoardMathPad.Singleton.ClampPosToBoard(pointedPos);
    var newBoardPos = GameBoardMathPad.Singleton.GetBoardPosition(pointedPos);

    if (!newBoardPos.IsEqual(m_boardPos)) {

      if (m_moveSupressor != null) {
        if (!m_moveSupressor.CanDragToPos(newBoardPos.x, newBoardPos.z, this)) {
          FinishDrag();
          return;
        }
      } //if

      if (!m_dragTimeCountEnabled) {
        m_dragTimeCountEnabled = true;
        ((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).OnBallMoveStarted();
      }

      // A line of cells is traced from the last clamped pointer position to the current one. It is
      // used only if it has at least two cells, starts at the ball's cell and ends at the new
      // cell. Otherwise the line is recomputed directly between the two cells and reversed when
      // that helper returns true.
      var clampedLastPos = GameBoardMathPad.Singleton.ClampPosToBoard(m_lastDragPosition);
      var clampedPointedPos = GameBoardMathPad.Singleton.ClampPosToBoard(pointedPos);

      var allBoardPoints = GameBoardMathPad.Singleton.GetAllBoardPointsInLine(clampedLastPos.x, clampedLastPos.y, clampedPointedPos.x, clampedPointedPos.y);

      bool copass = allBoardPoints.Count > 1;
      copass &= allBoardPoints[allBoardPoints.Count - 1].IsEqual(newBoardPos);
      copass &= allBoardPoints[0].IsEqual(m_boardPos);
      if (!copass) {
        allBoardPoints.Clear();
        if (MyMath.GetAllPointsOnFloorInALineBraham(m_boardPos.x, m_boardPos.z, newBoardPos.x, newBoardPos.z, allBoardPoints)) {
          allBoardPoints.Reverse();
        }
      }

      // Each ball on the path moves one cell back. For the path A, B, C, the ball on B goes to A
      // and the ball on C goes to B, which frees C for the dragged ball.
      for (int i = 1; i < allBoardPoints.Count; ++i) {

        GameBoardPad.Singleton.GetBallOnPos(allBoardPoints[i]).AnimateToPosition(allBoardPoints[i - 1], true);
      }

      // The drag visual snaps its previous rotation to the end, then rotates between the last two
      // path cells.
      m_animToPositionDragVis.FinishRotation();
      StartAnimToPositionAnim(allBoardPoints[allBoardPoints.Count - 2], allBoardPoints[allBoardPoints.Count - 1], true, m_animToPositionDragVis, null);

      m_boardPos = newBoardPos;
      GameBoardPad.Singleton.SetBallOnPos(this, m_boardPos);
      SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ButtonClick);
    } //if

    // The ball follows the clamped pointer, and the same point starts the next line trace.
    transform.position = pointedPos;
    m_lastDragPosition = pointedPos;

    UpdateDragTimer();
  }

  private void UpdateDragTimer() {
    if (!m_dragTimeCountEnabled) {
      return;
    }

    // With a timer delay of 1 and a total of 3, the widget appears after 1 s of counted time. At
    // 2.5 s it shows 1 - 1.5/2 = 0.25 remaining, and past 3 s the drag ends.
    if (m_createdDragTimer == null && m_dragTime > ((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).CurrBallDragTimerDelay) {
      CreateDragTimer();
    } //if

    // Frame time is added on each call, and this method runs only from UpdateDrag.
    m_dragTime += Time.deltaTime;

    if (m_createdDragTimer != null) {
      float timerValue = (m_dragTime - ((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).CurrBallDragTimerDelay) / (((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).CurrDragTotalTime - ((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).CurrBallDragTimerDelay);
      timerValue = 1.0f - timerValue;
      m_createdDragTimer.GetComponentInChildren<ProgressBar>().SetProgress(timerValue);
    }


    if (m_dragTime > ((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).CurrDragTotalTime) {
      FinishDrag();
    } //if
  }

  private void CreateDragTimer() {
    // Any previous widget is removed first, so a ball owns at most one.
    DestroyDragTimer();
    m_createdDragTimer = (HUDToWorldObject)Instantiate(m_dragTimerPrefab);
    m_createdDragTimer.m_DisplayForObject = m_dragTimerPlace;
  }

  private void SetAlpha(float alpha) {
    var c = m_spriteRenderer.color;
    c.a = alpha;
    m_spriteRenderer.color = c;
  }

  private void SetPosition(Transform trans, Vector2 pos2D) {
    trans.position = new Vector3(pos2D.x, pos2D.y, trans.position.z);
  }

  private void DestroyDragTimer() {
    if (m_createdDragTimer != null) {
      Destroy(m_createdDragTimer.gameObject);
      m_createdDragTimer = null;
    }
  }

  /// <summary>
  /// Passing null turns off the check in UpdateDrag.
  /// </summary>
  public void SetMoveSupressor(IMoveSupressor supressor) {
    m_moveSupressor = supressor;
  }

} //class
