/*
 * A single piece on the 7x7 board. It holds its board cell, its type, its colours and its input
 * and output directions, and it moves through the FallingDown, Idle, AnimatingCollected and
 * Destroyed states. Inspector flags are copied into the colour and direction lists once in Awake,
 * and position changes are reported through GameBoard.SetBallOnPos. Update drives falling each
 * frame until the ball reaches its cell and then calls GameBoard.OnBallReachedDestination.
 * Collection plays an animation, effects and a short wait before the ball clears its cell and
 * destroys itself. Freezing makes the ball ignore taps, and collecting a same-coloured neighbour
 * can thaw it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameBall : IClickableObject
{
    /// <summary>
    /// Red (0) through Violet (4) are the plain colours. SpawnablesCount takes Universal's value of
    /// 5, so it equals the number of plain colours and is not a kind of its own. Count comes after
    /// the last kind and is the default for m_tpe.
    /// </summary>
    public enum Tpe
    {
        Red = 0,
        Blue,
        Yellow,
        Green,
        Violet,
        Universal,
        SpawnablesCount = Universal,

        DestroyableBrick,
        PermanentBrick,

        Red_Frozen,
        Blue_Frozen,
        Yellow_Frozen,
        Green_Frozen,
        Violet_Frozen,
        Universal_Frozen,
        DestroyableBrickFreezing,

        /// <summary>
        /// TranslateToMostBasicType maps these permanent kinds, and the directional universal kinds
        /// below, to their plain kind.
        /// </summary>
        UniversalPermanent,
        RedPermanent,
        GreenPermanent,
        BluePermanent,
        YellowPermanent,
        VioletPermanent,

        TopUni,
        BotUni,
        LeftUni,
        RightUni,
        UniversalGrowingBrick,
        UniversalDecreasingBrick,

        Tunnel,

        WanderingLeft,
        WanderingRight,
        WanderingUp,
        WanderingDown,

        Count
    }
    
    /// <summary>
    /// Decoration kinds that the current game mode chooses per type. None (-1) is also the default
    /// tpe of every Decorator entry.
    /// </summary>
    public enum Decorators{
        None = -1,
        DoesNothing,
        Subtracts,
    }

    [System.Serializable]
    public class Decorator {
        public Transform parent;
        public Decorators tpe = Decorators.None;
    }

    /// <summary>
    /// IsBusy is true in every state except Idle, and the board uses it to refuse taps while any
    /// ball is moving or collecting.
    /// </summary>
    public enum State
    {
        FallingDown,
        Idle,
        AnimatingCollected,
        Destroyed
    }

    /// <summary>
    /// These are the colours used for matching through ShareColor. Their order differs from the
    /// plain colours of Tpe (Green is 1 here, but Blue is 1 in Tpe), so the two enums cannot be
    /// cast into each other.
    /// </summary>
    public enum BallColor
    {
        Red = 0,
        Green,
        Blue,
        Yellow,
        Violet
    }

    /// <summary>
    /// HasInputInDirection pairs each of these directions with its opposite when it checks a
    /// neighbour's output.
    /// </summary>
    public enum ConnectionDir
    {
        Up = 0,
        Down,
        Left,
        Right
    }

    public SpriteRenderer m_spriteRenderer;
    /// <summary>
    /// The board background reads this: when it is false, the cell under this ball gets the shadow
    /// square instead of the checkerboard shade.
    /// </summary>
    public bool showGridBellow = true;

    /// <summary>
    /// Filled in Awake from the red to violet flags. Changing those flags after Awake does not
    /// change this list.
    /// </summary>
    public List<BallColor> m_ballColor = new List<BallColor>();
    public List<ConnectionDir> m_ballInput = new List<ConnectionDir>();
    public List<ConnectionDir> m_ballOutput = new List<ConnectionDir>();

    public Tpe m_tpe = Tpe.Count;
    [HideInInspector]
    public State m_state = State.Idle;

    public SelfDestroyer m_collectEffectPrefab;
    [HideInInspector]
    public GameBallAnimController m_animController;

    /// <summary>
    /// x is the column and z is the row. Rows 7 and above lie over the board and serve as the
    /// starting points for falling balls.
    /// </summary>
    protected Point2 m_boardPos = new Point2();

    /// <summary>
    /// The fall speed in world units per second at the top row, row 6. Each row further down adds
    /// c_falldownSpeedIncPerZ, as computed in UpdateFallingDown.
    /// </summary>
    const float c_falldownSpeed = 1000f;
    const float c_falldownSpeedIncPerZ = 200f;

    public Color m_uiBallColor = Color.white;
    public Color m_uiTextBallColor = Color.white;
    public Color m_uiOutlineBallColor = Color.white;


    public Transform m_comboIncParent;
    public Text m_comboIncText;

    private int m_comboMul = 1;

    /// <summary>
    /// When false, collecting this ball skips the taunt effects. It can only be changed inside this
    /// class or a derived one.
    /// </summary>
    protected bool m_tountEffectsEnabled = true;

    /// <summary>
    /// Freez and Unfreez set this field. While it is set the ball ignores taps, and
    /// OnNeighbourBallCollected may thaw it.
    /// </summary>
    public bool isFrozen;

    public bool isPermanent;
    
    /// <summary>
    /// Balls that are not interactable ignore taps, cannot be picked by the companion, and are what
    /// IsPermanentColorBall reports.
    /// </summary>
    public bool isInteractable;

    /// <summary>
    /// Awake copies these inspector flags into m_ballInput in the order left, right, up, down.
    /// </summary>
    public bool upInput;
    public bool downInput;
    public bool leftInput;
    public bool rightInput;

    /// <summary>
    /// Awake copies these flags into m_ballOutput in the same order.
    /// </summary>
    public bool upOutput;
    public bool downOutput;
    public bool leftOutput;
    public bool rightOutput;

    /// <summary>
    /// Awake copies these flags into m_ballColor. A ball with several of them set matches any of
    /// those colours.
    /// </summary>
    public bool red;
    public bool green;
    public bool blue;
    public bool yellow;
    public bool violet;

    /// <summary>
    /// Lets other code refuse a drag of the given ball to cell (x, z).
    /// </summary>
    public interface IMoveSupressor
    {
        bool CanDragToPos(int x, int z, GameBall ball);
    }

    public GameBall.Decorator[] m_decorators;

    /// <summary>
    /// Freez shows this object and Unfreez hides it.
    /// </summary>
    public Transform m_frozenVisualization;
    public SelfDestroyer m_frozenRemovedEffectPrefab;

    public Tpe Type
    {
        get
        {
            return m_tpe;
        }
    }

    public Point2 BoardPos
    {
        get
        {
            return m_boardPos;
        }
    }

    public bool IsBusy
    {
        get
        {
            return m_state != State.Idle;
        }
    }

    /// <summary>
    /// Always true here; derived balls may override it to refuse being dropped.
    /// </summary>
    public virtual bool CanDrop
    {
        get
        {
            return true;
        }
    }

    // Data for Multiplied Score Bricks
    public int ComboMul
    {
        get
        {
            return m_comboMul;
        }
        set
        {
            m_comboMul = value;
            // Values below 1 are clamped to 1, and the label appears only above 1. Setting 3 shows
            // "x3", while setting 0 stores 1 and hides the label. Without m_comboIncText only the
            // value is stored.
            if(m_comboMul < 1)
            {
                m_comboMul = 1;
            }

            if(m_comboIncText != null)
            {
                if(m_comboMul > 1)
                {
                    m_comboIncParent.gameObject.SetActive(true);
                    m_comboIncText.text = "x" + m_comboMul;
                }
                else
                {
                    m_comboIncParent.gameObject.SetActive(false);
                }
            }
        }
    }

    public Vector3 ComboIncFXPlace
    {
        get
        {
            if(m_comboIncText != null)
            {
                // With a combo label, the effect spawns at the label's position moved 2 units
                // along negative z; otherwise it spawns at the ball itself.
                return m_comboIncText.transform.position + Vector3.forward * -2f;
            }
            else
            {
                return transform.position;
            }
        }
    }

    public override void Awake()
    {
        base.Awake();

        // The list helpers append to the existing lists, so they rely on being called only once,
        // here.
        UpdateInputList();
        UpdateOutputList();

        UpdateColorList();

        // May stay null when no child has the component. The collection sequence then falls back
        // to the standard collect length.
        m_animController = GetComponentInChildren<GameBallAnimController>();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    void Update()
    {
        // Only the falling state needs work every frame. Collection runs in a coroutine, and the
        // other states wait for outside calls.
        switch (m_state)
        {
            case State.FallingDown:
                {
                    UpdateFallingDown();
                    break;
                }
        }
    }

    /// <summary>
    /// Sets the cell without touching the board grid, then redoes the decorations for the current
    /// mode. A caller that moves a ball must update GameBoard itself, as StartFallingDownTo does.
    /// </summary>
    public void Initalize(int boardX, int boardY)
    {
        m_boardPos.x = boardX;
        m_boardPos.z = boardY;

        DecorateIfNeeded();
    }

    public void DestroySelf()
    {
        // Clears the board cell first so that the grid no longer points at this ball once it is
        // destroyed.
        GameBoard.Singleton.SetBallOnPos(null, m_boardPos);
        Destroy(gameObject);
    }

    public void TeleportToPosition(int x, int y)
    {
        m_boardPos.x = x;
        m_boardPos.z = y;
        // Registers the ball at the new cell but leaves the old cell as it was, and moves the
        // transform at once with no falling.
        GameBoard.Singleton.SetBallOnPos(this, m_boardPos);

        transform.position = GameBoardMath.Singleton.GetPointPos(x, y);
    }

    public static bool IsPermanentColorBall(GameBall gameBall)
    {
        // Checks only isInteractable; the ball's type is not consulted.
        return false == gameBall.isInteractable;
    }

    public static bool IsNormalColorBall(GameBall gameBall)
    {
        return gameBall.isInteractable;
    }


    public virtual bool CanBeFrozen()
    {
        return true;
    }

    public void DecorateIfNeeded()
    {
        // Switches every decorator off first, so a ball whose mode choice has changed loses its
        // old decoration.
        DisableDecorators();

        GameBall.Decorators dec = GameModeManager.Singleton.CurrGameMode.GetDecoratorForColor(m_tpe);

        for (int j = 0; j < m_decorators.Length; ++j) {
            // An entry is enabled only when its tpe equals the mode's choice and it has a parent.
            // If the mode returns None, the entries left at the default None are the ones that get
            // enabled.
            if (m_decorators[j].tpe == dec && m_decorators[j].parent != null) {
                m_decorators[j].parent.gameObject.SetActive(true);
            }
        }
    }

    private void DisableDecorators()
    {
        for (int j = 0; j < m_decorators.Length; ++j) {
            if (m_decorators[j].parent != null) {
                m_decorators[j].parent.gameObject.SetActive(false);
            }
        }
    }

    public virtual void OnBoardEnteredIdle()
    {
    }

    public virtual void CollectSelf()
    {
        // Leaving Idle here makes IsBusy true for the whole collection sequence.
        m_state = State.AnimatingCollected;

        StartCoroutine(PerformCollectionSequence());
    }

    IEnumerator PerformCollectionSequence()
    {
        transform.SetAsFirstSibling(); // put object at the bottom fixes it by... being rendered first

        if (m_animController != null)
        {
            // Waits for the clip length that the animation controller reports, or for the standard
            // length when there is no controller.
            yield return new WaitForSeconds(m_animController.PlayCollectAnim());
        }
        else
        {
            yield return new WaitForSeconds(GameBallAnimController.GetStandardCollectAnimLength());
        }

        if(m_comboIncText != null)
        {
            m_comboIncParent.gameObject.SetActive(false);
        }

        DisableDecorators();
        PlayCollectionFX();
        // Hides only the sprite and keeps the object alive, so the spawned effects and the wait
        // below can finish.
        m_spriteRenderer.gameObject.SetActive(false);

        // wait for other (bubbles) FX's to comlete
        yield return new WaitForSeconds(0.5f);
            
        // The board cell is cleared only at this point, about 0.5 seconds after the effects start,
        // so the ball stays on the grid for the whole animation.
        m_state = State.Destroyed;
        GameBoard.Singleton.SetBallOnPos(null, m_boardPos);

        GameObject.Destroy(gameObject);
    }

    protected void PlayCollectionFX()
    {
        if (m_collectEffectPrefab != null)
        {
            GameObject.Instantiate(m_collectEffectPrefab, transform.position, transform.rotation);
            // The sound and the taunt effects play only when a collect effect prefab is set.
            SharedSoundsManager.Singleton.PlayBallPuffSound();

            if (m_tountEffectsEnabled)
            {
                TountsControl.Singleton.PlayEffectsOnBallCollectionFX();
            }
        }
    }

    public void StartFallingDownFrom(int fallDownLane)
    {
        m_state = State.FallingDown;

        // Places the ball above the board in its own column, at row 7 plus the lane: lane 0 starts
        // one row above the top row 6, and lane 2 starts three rows above it. Its cell must
        // already be set by Initalize, and UpdateFallingDown carries it down.
        transform.position = GameBoardMath.Singleton.GetPointPos(m_boardPos.x, 7 + fallDownLane);

        if (m_animController != null)
        {
            m_animController.OnBallStartedFalling();
        }
    }

    public virtual void StartFallingDownTo(int posX, int posY)
    {
        // The order matters: clear the old cell, change m_boardPos, then register at the new cell.
        // Swapping the first two steps would clear the target cell instead of the old one.
        GameBoard.Singleton.SetBallOnPos(null, m_boardPos);

        Initalize(posX, posY);

        GameBoard.Singleton.SetBallOnPos(this, m_boardPos);

        m_state = State.FallingDown;

        if (m_animController != null)
        {
            m_animController.OnBallStartedFalling();
        }
    }

    void UpdateFallingDown()
    {
        Vector3 targetPos = GameBoardMath.Singleton.GetPointPos(m_boardPos.x, m_boardPos.z);
        Vector3 vecForDest = targetPos - transform.position;

        float distToDest = vecForDest.magnitude;
        Vector3 normedVecForDest = vecForDest.normalized;

        // Lower rows fall faster: row 6 gives 1000 + 0 * 200 = 1000 units per second, and row 0
        // gives 1000 + 6 * 200 = 2200.
        float falldownSpeedTarget = c_falldownSpeed + ( 7 - m_boardPos.z - 1 ) * c_falldownSpeedIncPerZ;
        float deltaT = Time.deltaTime;
        // Caps the step at 1/30 s so that a long frame cannot jump the ball too far. At 10 fps the
        // ball still moves only 1/30 s worth per frame.
        if (deltaT > 1.0f / 30.0f)
            deltaT = 1.0f / 30.0f;

        float distTraveled = falldownSpeedTarget * deltaT;

        // The last step is cut to the remaining distance so the ball lands exactly on its cell.
        // The state becomes Idle before the board is told that the ball arrived.
        if (distTraveled > distToDest)
        {
            distTraveled = distToDest;

            m_state = State.Idle;
            transform.position += normedVecForDest * distTraveled;

            GameBoard.Singleton.OnBallReachedDestination(m_boardPos.x, m_boardPos.z, this);

            if (m_animController != null)
            {
                m_animController.OnBallLanded();
            }
        }
        else
        {
            transform.position += normedVecForDest * distTraveled;
        }
    }

    /// <summary>
    /// Always returns true, so the touch counts as handled even when it is ignored. The checks run
    /// in this order: a busy board, a finished level, a selected companion that takes the tap for
    /// this cell, a ball that is not interactable, and a frozen ball. Only after all of them does
    /// the board receive the touch.
    /// </summary>
    public override bool HandleMouseDown(TDClickManager.CTouch touch_info)
    {
        if (GameBoard.Singleton.IsBoardBusy())
            return true;

        if (TDLevelManager.m_Singleton.LevelFinished)
            return true;

        if (GameCompanionManager.Singleton.IsSelected)
        {
            GameCompanionManager.Singleton.OnBallTappedWhileSelected(m_boardPos.x, m_boardPos.z);
            return true;
        }

        if (!isInteractable)
            return true;

        if (IsFrozen())
            return true;

        GameBoard.Singleton.OnBallTouched(m_boardPos);

        return true;
    }

    private void SetAlpha(float alpha)
    {
        Color col = m_spriteRenderer.color;
        col.a = alpha;
        m_spriteRenderer.color = col;
    }

    private void SetPosition(Transform trans, Vector2 pos2D)
    {
        trans.position = new Vector3(pos2D.x, pos2D.y, trans.position.z);
    }

    /// <summary>
    /// Does nothing when the ball is already frozen. Otherwise it sets the flag, shows the frozen
    /// visual and tells the animation controller.
    /// </summary>
    public void Freez() {

        if (IsFrozen())
            return;

        ChangeTpeToFrozen();
        m_frozenVisualization.gameObject.SetActive(true);

        m_animController.OnBallFrozen();
    }

    public void Unfreez() {

        if (!IsFrozen())
            return;

        // Plays the thaw effect and sound only when a removal effect prefab is set.
        ChangeTpeToUnFrozen();
        PlayUnfreezeFX();
        m_frozenVisualization.gameObject.SetActive(false);

        m_animController.OnBallUnfrozen();
    }

    public bool IsFrozen() {
        return isFrozen;
    }

    private void ChangeTpeToFrozen() {
        isFrozen = true;
    }

    private void ChangeTpeToUnFrozen() {
        isFrozen = false;
    }

    protected void PlayUnfreezeFX() {
        if (m_frozenRemovedEffectPrefab != null) {
            GameObject.Instantiate(m_frozenRemovedEffectPrefab, transform.position, transform.rotation);
            SharedSoundsManager.Singleton.PlayBallPuffSound();
        }
    }

    public virtual void OnNewSetCollectionStart()
    {
    }

    /// <summary>
    /// A frozen ball thaws only when it shares a colour with both the collected set's ball and the
    /// collected neighbour. The thaw waits for one standard collect animation first.
    /// </summary>
    public virtual void OnNeighbourBallCollected(GameBall setBall, GameBall neighbourBall)
    {
        if (IsFrozen() && CanBeUnfrozenByCollection(setBall, neighbourBall) == true) {
            StartCoroutine(UnfreezDelayed(GameBallAnimController.GetStandardCollectAnimLength()));
        }
    }

    private bool CanBeUnfrozenByCollection(GameBall setBall, GameBall neighbourBall) {
        if (isFrozen && ShareColor(setBall, this) && ShareColor(neighbourBall, this)) {
            return true;
        }

        return false;
    }

    IEnumerator UnfreezDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        this.Unfreez();
    }

    public void OnCompanionSelected(bool onlyFrozen, bool onlyUnfrozen)
    {
        // Dims the balls the companion cannot pick: those that are not interactable, plus, when
        // asked, those that are not frozen or those that are frozen. Selectable balls keep their
        // alpha, and OnCompanionUnselected resets every ball to 1.
        bool selectable = isInteractable;

        if (onlyFrozen && !IsFrozen())
        {
            selectable = false;
        }

        if (onlyUnfrozen && IsFrozen())
        {
            selectable = false;
        }

        if (!selectable)
        {
            SetAlpha(0.4f);
        }
    }

    public void OnCompanionUnselected()
    {
        SetAlpha(1f);
    }

    public static bool ShareColor(GameBall ball1, GameBall ball2) {
        // True when any colour of ball1 is also in ball2: a red-and-blue ball shares a colour with
        // a blue-only ball.
        bool shareColor = false;

        // An empty colour list gives false.
        foreach (GameBall.BallColor color in ball1.m_ballColor) {
            if (ball2.m_ballColor.Contains(color))
            {
                shareColor = true;
            }
        }

        return shareColor;
    }

    /// <summary>
    /// Maps permanent kinds and directional universal kinds to their plain kind. Every other type,
    /// including the frozen kinds, is returned unchanged.
    /// </summary>
    public static Tpe TranslateToMostBasicType(Tpe type) {
        if (type == Tpe.UniversalPermanent) {
            return Tpe.Universal;
        }
        else if (type == Tpe.TopUni) {
            return Tpe.Universal;
        }
        else if (type == Tpe.BotUni) {
            return Tpe.Universal;
        }
        else if (type == Tpe.LeftUni) {
            return Tpe.Universal;
        }
        else if (type == Tpe.RightUni) {
            return Tpe.Universal;
        }
        else if (type == Tpe.RedPermanent) {
            return Tpe.Red;
        }
        else if (type == Tpe.GreenPermanent) {
            return Tpe.Green;
        }
        else if (type == Tpe.BluePermanent) {
            return Tpe.Blue;
        }
        else if (type == Tpe.YellowPermanent) {
            return Tpe.Yellow;
        }
        else if (type == Tpe.VioletPermanent) {
            return Tpe.Violet;
        }

        return type;
    }

    public bool HasInputInDirection(GameBall.ConnectionDir outputConnectionDir)
    {
        // The argument is a neighbour's output direction, so this ball must accept input from the
        // opposite side. For example, a neighbour above that outputs Down needs this ball to list
        // Up as an input.
        if (outputConnectionDir == ConnectionDir.Down) {
            return m_ballInput.Contains(ConnectionDir.Up);
        }
        else if (outputConnectionDir == ConnectionDir.Up) {
            return m_ballInput.Contains(ConnectionDir.Down);
        }
        else if (outputConnectionDir == ConnectionDir.Left) {
            return m_ballInput.Contains(ConnectionDir.Right);
        }
        else if (outputConnectionDir == ConnectionDir.Right) {
            return m_ballInput.Contains(ConnectionDir.Left);
        }
        else {
            // Reached only for a value outside the four named directions.
            Debug.LogError("Unknown direction " + outputConnectionDir);
        }
        
        return false;
    }

    public bool HasOutputInDirection(GameBall.ConnectionDir outputDir)
    {
        // Unlike the input check, this tests the direction exactly as given.
        return m_ballOutput.Contains(outputDir);
    }

    private void UpdateInputList() {
        if (leftInput) {
            m_ballInput.Add(ConnectionDir.Left);
        }
        if (rightInput) {
            m_ballInput.Add(ConnectionDir.Right);
        }
        if (upInput) {
            m_ballInput.Add(ConnectionDir.Up);
        }
        if (downInput) {
            m_ballInput.Add(ConnectionDir.Down);
        }
    }

    private void UpdateOutputList() {
        if (leftOutput) {
            m_ballOutput.Add(ConnectionDir.Left);
        }
        if (rightOutput) {
            m_ballOutput.Add(ConnectionDir.Right);
        }
        if (upOutput) {
            m_ballOutput.Add(ConnectionDir.Up);
        }
        if (downOutput) {
            m_ballOutput.Add(ConnectionDir.Down);
        }
    }

    private void UpdateColorList() {
        if (red) {
            m_ballColor.Add(BallColor.Red);
        }
        if (green) {
            m_ballColor.Add(BallColor.Green);
        }
        if (blue) {
            m_ballColor.Add(BallColor.Blue);
        }
        if (yellow) {
            m_ballColor.Add(BallColor.Yellow);
        }
        if (violet) {
            m_ballColor.Add(BallColor.Violet);
        }
    }
}
