/*
 * Runs a 7 by 7 ball board as a state machine that Unity's Update drives. Initialize fills every
 * cell from the built-in tutorial layout or from a board text resource and sets BallsFallingDown.
 * Each frame, once no ball reports IsBusy, balls are dropped and refilled until nothing moves, and
 * then StartIdleState notifies the game mode, the tutorial and every ball. A touch goes through
 * OnBallTouched to CollectBallSet, which collects the connected set found by GameBoardMath and
 * switches to BallsCollecting, so the next settled frame creates bonuses before refilling. All of
 * this shares m_orderedBalls, indexed [x, y] with row 0 at the bottom.
 */
using System.Linq;

public class GameBoard : UnityEngine.MonoBehaviour {
    public GameBall[] m_ballPrefabs;
    public BoardVisualization m_boardVisualization;
    private GameBoardMath m_boardMath;
    /// <summary>
    /// Size of the last collected set; CreateBonusesForCollectedSetIfNeeded turns it into a
    /// multiplier and a universal ball.
    /// </summary>
    private int m_lastCollectedBallsAmount;
    private GameBall.Tpe m_lastCollectedBallTpe;
    private const string c_boardsFolderInResources = "Boards/";
    public MultiplierCarrier m_mulCarrierPrefab;
    /// <summary>
    /// Reset at the start of every CollectBallSet and raised through OnDestroyableBrickLifeLost
    /// while neighbours react, then handed to the game mode for that move.
    /// </summary>
    private int m_numDestroyableBricksLifesTakenInLastMove;
    /// <summary>
    /// Nesting depth of no-click requests; the board becomes clickable again only when every
    /// Increase has been matched by a Decrease.
    /// </summary>
    private int m_ballsClickabilityCounter;
    private System.Collections.Generic.List<GameBoard.IEnterIdleStateListener> m_idleStateListener = new System.Collections.Generic.List<GameBoard.IEnterIdleStateListener>();
    /// <summary>
    /// Starts as Idle so that nothing updates before Initialize switches it to BallsFallingDown.
    /// </summary>
    private GameBoard.State m_state = GameBoard.State.Idle;
    /// <summary>
    /// Empty cells are null; lower y is further down, as falling moves to y - 1 and new balls spawn
    /// in the top rows.
    /// </summary>
    public GameBall[,] m_orderedBalls = new GameBall[7, 7];
    private Point2 m_lastCollectedBallPos = new Point2();
    /// <summary>
    /// Starts true, so the first two seconds after Start count as touched; WasTheBoardTouched
    /// clears it two seconds after the latest touch.
    /// </summary>
    private bool m_wasTheBallTouchedRecently = true;
    /// <summary>
    /// Last clickability pushed to all balls; CreateBall applies it so that newly spawned balls
    /// match the rest of the board.
    /// </summary>
    private bool m_boardClickable = true;
    /// <summary>
    /// Listeners are called at the end of every CollectBallSet; a listener added twice is called
    /// twice.
    /// </summary>
    public void AddToIdleStateListener(GameBoard.IEnterIdleStateListener listener) {
        m_idleStateListener.Add(listener);
    }
    public GameBall[,] OrderedBalls {
        get {
            return m_orderedBalls;
        }
    }
    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy, so it is null before the board wakes and after
    /// it is destroyed.
    /// </summary>
    public static GameBoard Singleton {
        get;
        set;
    }
    /// <summary>
    /// Point that SetCollectionPlaceForSet picks for the last collected set, with a fixed z of 1.
    /// </summary>
    public UnityEngine.Vector3 LastCollectionPlace {
        get;
        private set;
    }
    public GameBall.Tpe LastCollectionTpe {
        get;
        private set;
    }
    public Point2 LastTouchedBallPos {
        get;
        private set;
    }
    public bool BlockBonusesCreation {
        get;
        set;
    }
    public bool WasTheBallTouchedRecently {
        get {
            return m_wasTheBallTouchedRecently;
        }
    }
    /// <summary>
    /// Sets the singleton and caches the GameBoardMath component on the same object before any
    /// Start method reads them.
    /// </summary>
    private void Awake() {
        Singleton = this;
        m_boardMath = GetComponent<GameBoardMath>();
    }
    /// <summary>
    /// The touch timer is started by name, which lets OnBallTouched stop and restart it by the same
    /// name.
    /// </summary>
    private void Start() {
        GameModeManager.Singleton.CurrGameMode.Start();
        StartCoroutine("WasTheBoardTouched");
    }
    public void Initialize() {
        // Both branches create a ball in each of the 49 cells and start it falling, so no cell is
        // null once initialization has finished.
        if (InformationExchanger.Singleton.m_nextContestTpe == InformationExchanger.ContestTypes.Tutorial) {
            GameBall.Tpe[,] balls = GetTutorialBoard();
            // The tutorial layout is only 6 by 5; the cells past it get random balls.
            for (int x = 0; x < 7; x++) {
                for (int y = 0; y < 7; y++) {
                    GameBall ball = (x < balls.GetLength(0) && y < balls.GetLength(1)) ? CreateBall(x, y, balls[x, y], 0) : CreateRandomBall(x, y, false);
                    ball.StartFallingDownFrom(y);
                }
            }
        } else {
            string boardResourceName = string.Empty;
            if (InformationExchanger.Singleton.m_nextContestTpe == InformationExchanger.ContestTypes.Contest) {
                string[] boardPool = TDLevelManager.m_Singleton.m_levelRandomData.GetBoardResourceNamesForDifficulty(InformationExchanger.Singleton.m_nextContestDifficulty);
                // Picks one board uniformly from the difficulty pool through RandomKeeper; Trim
                // strips surrounding whitespace so that the name matches the resource path.
                boardResourceName = boardPool[RandomKeeper.Singleton.Range(0, boardPool.Length)];
                boardResourceName = boardResourceName.Trim();
            } else {
                boardResourceName = TDLevelManager.m_Singleton.m_lvl.BoardResourceName;
            }
            GameBoardConfig config = GetBoardConfig(boardResourceName);
            for (int x = 0; x < 7; x++) {
                for (int y = 0; y < 7; y++) {
                    int extraData = 0;
                    bool isFrozen = false;
                    GameBall.Tpe tpe = config.GetBallTypeAtPos(x, y, ref extraData, ref isFrozen);
                    GameBall ball = null;
                    // Count from the config means no fixed ball in this cell, so a random ball is
                    // created instead.
                    if (tpe == GameBall.Tpe.Count) {
                        ball = CreateRandomBall(x, y, false);
                    } else {
                        ball = CreateBall(x, y, tpe, extraData);
                    }
                    // Freezing is applied after creation, so a cell read from 'N' becomes a random
                    // ball that is frozen.
                    if (isFrozen) {
                        ball.Freez();
                    }
                    ball.StartFallingDownFrom(y);
                }
            }
        }
        m_boardVisualization.CreateBoardBackground();
        // From here Update waits for every ball to land and keeps refilling; the board goes idle
        // only once nothing moves.
        m_state = State.BallsFallingDown;
    }
    private void OnDestroy() {
        Singleton = null;
    }
    /// <summary>
    /// Picks a random ball type. During a running tutorial it chooses plainly among NumColors;
    /// after the tutorial it uses a fixed difficulty of 1.1. Otherwise a positive game-mode
    /// difficulty combined with the flag selects GetRandomColorNoKeeper, and every other case asks
    /// GameBoardMath with the game mode's difficulty and the current grid.
    /// </summary>
    private GameBall CreateRandomBall(int boardX, int boardY, bool doNotUseDifficultyIfPositive) {
        if (InformationExchanger.Singleton.m_nextContestTpe == InformationExchanger.ContestTypes.Tutorial) {
            if (TutorialManager.Singleton.TutorialOngoing) {
                GameBall.Tpe ball = GameRandomKeeper.GetRandomColor(GameModeManager.Singleton.CurrGameMode.NumColors);
                return CreateBall(boardX, boardY, ball, 0);
            } else {
                GameBall.Tpe ball = GameBoardMath.GetBallForPosWithDifficulty(1.1f, m_orderedBalls);
                return CreateBall(boardX, boardY, ball, 0);
            }
        } else {
            float difficulty = GameModeManager.Singleton.CurrGameMode.Difficulty;
            if (doNotUseDifficultyIfPositive && difficulty > 0.0f) {
                GameBall.Tpe ball = GameRandomKeeper.GetRandomColorNoKeeper(GameModeManager.Singleton.CurrGameMode.NumColors);
                return CreateBall(boardX, boardY, ball, 0);
            } else {
                GameBall.Tpe ball = GameBoardMath.GetBallForPosWithDifficulty(GameModeManager.Singleton.CurrGameMode.Difficulty, m_orderedBalls);
                return CreateBall(boardX, boardY, ball, 0);
            }
        }
    }
    /// <summary>
    /// Looks up the prefab by type; GetBallPrefab returns null when no prefab has that type.
    /// </summary>
    public GameBall CreateBall(int boardX, int boardY, GameBall.Tpe tpe, int extraData) {
        return CreateBall(boardX, boardY, GetBallPrefab(tpe), extraData);
    }
    /// <summary>
    /// Instantiates the prefab at the board point, parents it to the board and writes it into the
    /// grid, replacing whatever reference that cell held.
    /// </summary>
    public GameBall CreateBall(int boardX, int boardY, GameBall prefab, int extraData) {
        UnityEngine.Vector3 targetPos = m_boardMath.GetPointPos(boardX, boardY);
        var ball = UnityEngine.Object.Instantiate(prefab, targetPos, UnityEngine.Quaternion.identity);
        ball.transform.SetParent(this.transform);
        ball.Initalize(boardX, boardY);
        m_orderedBalls[boardX, boardY] = ball;
        ball.SetClickable(m_boardClickable);
        // A prefab with no colours in m_ballColor is cast to GameBallBrick and extraData becomes
        // its life count, so a colourless prefab must be a GameBallBrick or the cast throws
        // InvalidCastException. Coloured balls take extraData as their combo multiplier instead.
        if (!ball.m_ballColor.Any()) {
            ((GameBallBrick)ball).InitializeNumLifes(extraData);
        } else {
            ball.ComboMul = extraData;
        }
        return ball;
    }
    private void Update() {
        // BallsSwitching and Idle have no handler here; only the game mode update runs in those
        // states.
        if (m_state == State.BallsFallingDown) {
            UpdateBallsFallingDown();
        } else if (m_state == State.BallsCollecting) {
            UpdateBallsCollecting();
        }
        GameModeManager.Singleton.CurrGameMode.Update();
    }
    private void CollectBallSet(Point2 touchedBallPos) {
        GameBall touchedBall = m_orderedBalls[touchedBallPos.x, touchedBallPos.z];
        GameBoardMath.BoardSearchPieceSet set = m_boardMath.GetBallsSet(m_orderedBalls, touchedBallPos);
        // The collection place is computed before any ball is collected, from grid positions
        // alone.
        SetCollectionPlaceForSet(set);

        m_numDestroyableBricksLifesTakenInLastMove = 0;
        //notify all balls on board of collection start
        for (int i = 0; i < 7; i++) {
            for (int k = 0; k < 7; k++) {
                if (m_orderedBalls[i, k] != null) {
                    m_orderedBalls[i, k].OnNewSetCollectionStart();
                }
            }
        }

        // Each piece collects itself, then its four orthogonal neighbours that are on the board
        // and not null are told which ball was touched and which was collected. A ball next to
        // several pieces is told once per piece, and neighbours that belong to the set are told as
        // well.
        for (int i = 0; i < set.pieces.Count; i++) {
            int x = set.pieces[i].x;
            int z = set.pieces[i].z;
            var collTypedBall = m_orderedBalls[x, z];
            m_orderedBalls[x, z].CollectSelf();

            //send message to all neighbours, that this brick was destroyed            
            if (GameBoardMath.Singleton.IsOnBoard(x - 1, z) && m_orderedBalls[x - 1, z] != null) {
                m_orderedBalls[x - 1, z].OnNeighbourBallCollected(touchedBall, collTypedBall);
            }
            if (GameBoardMath.Singleton.IsOnBoard(x + 1, z) && m_orderedBalls[x + 1, z] != null) {
                m_orderedBalls[x + 1, z].OnNeighbourBallCollected(touchedBall, collTypedBall);
            }
            if (GameBoardMath.Singleton.IsOnBoard(x, z - 1) && m_orderedBalls[x, z - 1] != null) {
                m_orderedBalls[x, z - 1].OnNeighbourBallCollected(touchedBall, collTypedBall);
            }
            if (GameBoardMath.Singleton.IsOnBoard(x, z + 1) && m_orderedBalls[x, z + 1] != null) {
                m_orderedBalls[x, z + 1].OnNeighbourBallCollected(touchedBall, collTypedBall);
            }
        }

        // Set after the neighbour callbacks, as a wandering piece's step sets BallsFallingDown,
        // which would skip this move's bonuses.
        m_state = State.BallsCollecting;
        m_lastCollectedBallPos = touchedBallPos;
        m_lastCollectedBallsAmount = set.pieces.Count;
        // The touched cell's type is later used to choose which balls can receive a multiplier.
        m_lastCollectedBallTpe = m_orderedBalls[touchedBallPos.x, touchedBallPos.z].m_tpe;

        // The brick-life count passed here was built up by OnDestroyableBrickLifeLost during the
        // neighbour callbacks above.
        GameModeManager.Singleton.CurrGameMode.OnSetCollected(set, m_numDestroyableBricksLifesTakenInLastMove);
        for (int i = 0; i < m_idleStateListener.Count; i++) {
            m_idleStateListener[i].OnEnterIdleState();
        }
    }
    public void OnDestroyableBrickLifeLost() {
        m_numDestroyableBricksLifesTakenInLastMove++;
    }
    /// <summary>
    /// Called when something outside removes a ball; BallsFallingDown makes the next settled frame
    /// refill without creating bonuses.
    /// </summary>
    public void OnBallRemovedFromBoardExternal() {
        m_state = State.BallsFallingDown;
    }
    private void UpdateBallsCollecting() {
        // Waits until every collect animation has ended; DropNewBalls then sets BallsFallingDown,
        // so bonuses are created only once per collection.
        if (!AreBallsBusy()) {
            DropNewBalls(true);
        }
    }
    /// <summary>
    /// Chooses the piece whose summed squared distance to all pieces is smallest. When another
    /// piece comes within 0.1 of the current best, the place becomes the midpoint of the two. For a
    /// horizontal pair at (0,0) and (1,0), both sums are 1, so the place is (0.5,0). For three in a
    /// row the sums are 5, 2 and 5, so the middle piece wins alone. At least one piece is needed,
    /// because with none index stays at -1.
    /// </summary>
    private void SetCollectionPlaceForSet(GameBoardMath.BoardSearchPieceSet set) {
        // Starting value far above any real distance sum, so the first piece always becomes the
        // best.
        float minDist = 1e+11f;
        int doubleIndex = -1;
        int index = -1;
        for (int i = 0; i < set.pieces.Count; i++) {
            float currDist = 0;
            UnityEngine.Vector2 pointPos = GameBoardMath.Singleton.GetPointPos(set.pieces[i].x, set.pieces[i].z);
            for (int j = 0; j < set.pieces.Count; j++) {
                UnityEngine.Vector2 otherPointPos = GameBoardMath.Singleton.GetPointPos(set.pieces[j].x, set.pieces[j].z);
                currDist += (otherPointPos - pointPos).sqrMagnitude;
            }
            if (UnityEngine.Mathf.Abs(currDist - minDist) < 0.1f) {
                doubleIndex = i;
            } else if (currDist < minDist) {
                minDist = currDist;
                index = i;
                doubleIndex = -1;
            }
        }
        float bringFront = 1;
        UnityEngine.Vector2 pos = GameBoardMath.Singleton.GetPointPos(set.pieces[index].x, set.pieces[index].z);
        LastCollectionPlace = new UnityEngine.Vector3(pos.x, pos.y, bringFront);
        if (doubleIndex != -1) {
            UnityEngine.Vector2 dpos = GameBoardMath.Singleton.GetPointPos(set.pieces[doubleIndex].x, set.pieces[doubleIndex].z);
            UnityEngine.Vector2 avgPos = (dpos + pos) * 0.5f;
            LastCollectionPlace = new UnityEngine.Vector3(avgPos.x, avgPos.y, bringFront);
        }
    }
    /// <summary>
    /// After every ball has landed, one more drop pass runs; the board goes idle only when that
    /// pass starts no new movement, for example when no ball can slide diagonally any further.
    /// </summary>
    private void UpdateBallsFallingDown() {
        if (!AreBallsBusy()) {
            DropNewBalls(false);
            if (!AreBallsBusy()) {
                StartIdleState();
            }
        }
    }
    /// <summary>
    /// Linear search that returns the first prefab whose Type matches, or null.
    /// </summary>
    public GameBall GetBallPrefab(GameBall.Tpe tpe) {
        for (int i = 0; i < m_ballPrefabs.Length; i++) {
            if (m_ballPrefabs[i].Type == tpe) {
                return m_ballPrefabs[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Bonuses come first, so a universal ball fills the touched cell before gravity runs. Next,
    /// straight falls run and empty top cells are refilled. Then idle balls try tunnel or diagonal
    /// slides. A last straight pass without spawning closes the gaps those slides opened; their
    /// refill waits for the next settled frame.
    /// </summary>
    private void DropNewBalls(bool createBonuses) {
        if (createBonuses) {
            CreateBonusesForCollectedSetIfNeeded();            
        }

        FallDownAllBallsStraightLine(true);

        for (int i = 0; i < 7; i++) {
            for (int j = 0; j < 7; j++) {
                if (m_orderedBalls[i, j] == null) {
                    continue;
                }
                if (!m_orderedBalls[i, j].IsBusy) {
                    TryToDropBallLower(i, j, m_orderedBalls[i, j]);
                }
            }
        }

        FallDownAllBallsStraightLine(false);

        m_state = State.BallsFallingDown;
    }

    /// <summary>
    /// Works column by column from the bottom up, counting the empty cells below the current one,
    /// and sends each droppable ball down by that count. When createNewBalls is set, it also fills
    /// the empty run left at the top of the column.
    /// </summary>
    public void FallDownAllBallsStraightLine(bool createNewBalls) {
        for (int i = 0; i < 7; i++) {
            int numFreeSpotsUnderTheBall = 0;
            for (int j = 0; j < 7; j++) {
                if (m_orderedBalls[i, j] == null) {
                    numFreeSpotsUnderTheBall++;
                } else if (m_orderedBalls[i, j].m_tpe == GameBall.Tpe.Tunnel && numFreeSpotsUnderTheBall != 0) {
                    numFreeSpotsUnderTheBall++;
                } else if (!m_orderedBalls[i, j].CanDrop) {
                    numFreeSpotsUnderTheBall = 0;
                } else if (numFreeSpotsUnderTheBall > 0) {
                    // Moves the target upward until it reaches an empty cell, so a counted tunnel
                    // is never chosen as the destination.
                    while (m_orderedBalls[i, j - numFreeSpotsUnderTheBall] != null) {
                        numFreeSpotsUnderTheBall--;
                    }
                    m_orderedBalls[i, j].StartFallingDownTo(i, j - numFreeSpotsUnderTheBall);
                }
            }

            if (!createNewBalls) {
                continue;
            }

            // After the upward scan, the count is the run of free cells that reaches the top row.
            // With 2 it fills rows 5 and 6 and starts them falling from offsets 0 and 1.
            for (int j = 0; j < numFreeSpotsUnderTheBall; j++) {
                if (m_orderedBalls[i, 7 - numFreeSpotsUnderTheBall + j] == null) {
                    var ball = CreateRandomBall(i, 7 - numFreeSpotsUnderTheBall + j, false);
                    ball.StartFallingDownFrom(j);
                }
            }            
        }
    }

    public void OnBallReachedDestination(int x, int y, GameBall ball) {
    }

    /// <summary>
    /// Returns true when it has started a move. It first counts the tunnels stacked directly below
    /// the ball and, if that stack does not reach row 0, tries the cells diagonally below the
    /// stack, left before right. It then tries straight down, south-west and south-east in that
    /// order. For a ball at (3,4) above tunnels at (3,3) and (3,2), it tries (2,1) and then (4,1).
    /// </summary>
    private bool TryToDropBallLower(int x, int y, GameBall ball) {
        if (!ball.CanDrop) {
            return false;
        }
        if (y == 0) {
            return false;
        }

        int numTunnels = 0;
        while (numTunnels < y && m_orderedBalls[x, y - (1 + numTunnels)] != null && m_orderedBalls[x, y - (1 + numTunnels)].m_tpe == GameBall.Tpe.Tunnel) {
            numTunnels++;
        }
        // numTunnels < y keeps the target row at 0 or above.
        if (numTunnels > 0 && numTunnels < y) {
            if (x > 0 && m_orderedBalls[x - 1, y - (1 + numTunnels)] == null) {
                ball.StartFallingDownTo(x - 1, y - (1 + numTunnels));
                return true;
            }
            if (x < 6 && m_orderedBalls[x + 1, y - (1 + numTunnels)] == null) {
                ball.StartFallingDownTo(x + 1, y - (1 + numTunnels));
                return true;
            }
        }

        if (m_orderedBalls[x, y - 1] == null) { //stright south 
            ball.StartFallingDownTo(x, y - 1);
            return true;
        }
        if (x > 0 && m_orderedBalls[x - 1, y - 1] == null) { //south west
            ball.StartFallingDownTo(x - 1, y - 1);
            return true;
        }
        if (x < 6 && m_orderedBalls[x + 1, y - 1] == null) { //south east
            ball.StartFallingDownTo(x + 1, y - 1);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The multiplier is (n - 1) / 2 + 1, with integer division, for a set of n balls. Sets of 3 or
    /// 4 give 2 and sets of 5 or 6 give 3, and the carrier adds mult - 1. The universal ball uses
    /// (n - 3) / 2 + 1, so it appears only from 5 balls up, with combo 2 for 5 or 6 and 3 for 7 or
    /// 8.
    /// </summary>
    private void CreateBonusesForCollectedSetIfNeeded() {
        if (BlockBonusesCreation) {
            return;
        }
        int mult = (m_lastCollectedBallsAmount - 1) / 2 + 1;
        if (mult > 1 && GameModeManager.Singleton.CurrGameMode.CanCreateMultiplierOnBall(m_lastCollectedBallTpe)) {
            //create a multyplier on a ball
            System.Collections.Generic.List<Point2> placesForMultiplier = new System.Collections.Generic.List<Point2>(25);
            for (int i = 0; i < 7; i++) {
                for (int k = 0; k < 7; k++) {
                    if (m_orderedBalls[i, k] == null) {
                        continue;
                    }
                    if (m_orderedBalls[i, k].m_tpe == m_lastCollectedBallTpe) {
                        placesForMultiplier.Add(new Point2(i, k));
                    }
                }
            }
            if (placesForMultiplier.Count > 0) {
                // The target is chosen with UnityEngine.Random, not RandomKeeper, among all balls
                // of the collected type.
                int ind = UnityEngine.Random.Range(0, placesForMultiplier.Count);
                GameBall ball = m_orderedBalls[placesForMultiplier[ind].x, placesForMultiplier[ind].z];
                // The carrier starts at the touched cell and is moved 20 units toward the camera
                // along z.
                UnityEngine.Vector3 startCarry = m_boardMath.GetPointPos(m_lastCollectedBallPos.x, m_lastCollectedBallPos.z);
                startCarry.z -= 20; //in front of everything :D
                var multiplierCarrier = UnityEngine.Object.Instantiate(m_mulCarrierPrefab, startCarry, UnityEngine.Quaternion.identity);
                multiplierCarrier.CarryMultiplier(ball, mult - 1);
            }
        }

        int unimult = (m_lastCollectedBallsAmount - 3) / 2 + 1;
        if (unimult > 1) {
            //create a universal ball instead of last collected set
            CreateBall(m_lastCollectedBallPos.x, m_lastCollectedBallPos.z, GameBall.Tpe.Universal, unimult);
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.UniversalBallCreated, 1, true);
        }
    }
    /// <summary>
    /// The guard makes the idle notifications fire once per settle, even though
    /// UpdateBallsFallingDown can call this on every calm frame.
    /// </summary>
    private void StartIdleState() {
        if (m_state == State.Idle) {
            return;
        }
        m_state = State.Idle;
        GameModeManager.Singleton.CurrGameMode.OnBoardEnteredIdle();
        TutorialManager.Singleton.OnBoardEnteredIdle();
        for (int i = 0; i < 7; i++) {
            for (int k = 0; k < 7; k++) {
                if (m_orderedBalls[i, k] == null) {
                    continue;
                }
                m_orderedBalls[i, k].OnBoardEnteredIdle();
            }
        }
    }
    /// <summary>
    /// Busy when the board is not Idle or when any ball is still animating.
    /// </summary>
    public bool IsBoardBusy() {
        bool busy = m_state != State.Idle;
        busy = busy || AreBallsBusy();
        return busy;
    }
    /// <summary>
    /// Scans the whole grid and returns true if any ball is busy.
    /// </summary>
    private bool AreBallsBusy() {
        bool busy = false;
        for (int i = 0; i < 7; i++) {
            for (int k = 0; k < 7; k++) {
                if (m_orderedBalls[i, k] != null) {
                    busy = busy || m_orderedBalls[i, k].IsBusy;
                }
            }
        }
        return busy;
    }
    /// <summary>
    /// Writes only the grid cell; the ball's own coordinates stay unchanged unless Initalize is
    /// called, as SwitchBallsOnBoard does.
    /// </summary>
    public void SetBallOnPos(GameBall ball, Point2 pos) {
        m_orderedBalls[pos.x, pos.z] = ball;
    }
    public GameBall GetBallOnPos(Point2 pos) {
        return m_orderedBalls[pos.x, pos.z];
    }

    /// <summary>
    /// Restarts the two-second touch timer and tells the game mode before collecting. The tutorial
    /// is told afterwards, passing whichever ball is in the touched cell at that point.
    /// </summary>
    public void OnBallTouched(Point2 pos) {
        m_wasTheBallTouchedRecently = true;
        // Stopping by name only affects coroutines started with the same string, which both calls
        // here use.
        StopCoroutine("WasTheBoardTouched");
        StartCoroutine("WasTheBoardTouched");
        GameModeManager.Singleton.CurrGameMode.OnBallCollected();

        LastCollectionTpe = m_orderedBalls[pos.x, pos.z].m_tpe;

        LastTouchedBallPos = pos;
        CollectBallSet(pos);

        TutorialManager.Singleton.OnBallCollected(pos.x, pos.z, m_orderedBalls[pos.x, pos.z]);
    }

    private GameBall.Tpe[,] GetTutorialBoard() {
        // The first index is x, with 6 entries, and the second is y, with 5 entries.
        GameBall.Tpe[,] ret = {
        { GameBall.Tpe.Green, GameBall.Tpe.Green, GameBall.Tpe.Blue, GameBall.Tpe.Green, GameBall.Tpe.Green},
        { GameBall.Tpe.Green, GameBall.Tpe.Green, GameBall.Tpe.Blue, GameBall.Tpe.Green, GameBall.Tpe.Green},
        { GameBall.Tpe.Yellow, GameBall.Tpe.Yellow, GameBall.Tpe.Blue, GameBall.Tpe.Blue, GameBall.Tpe.Blue},
        { GameBall.Tpe.Yellow, GameBall.Tpe.Yellow, GameBall.Tpe.Blue, GameBall.Tpe.Blue, GameBall.Tpe.Blue},
        { GameBall.Tpe.Yellow, GameBall.Tpe.Yellow, GameBall.Tpe.Blue, GameBall.Tpe.Green, GameBall.Tpe.Green},
        { GameBall.Tpe.Yellow, GameBall.Tpe.Yellow, GameBall.Tpe.Blue, GameBall.Tpe.Green, GameBall.Tpe.Green},
        };
        return ret;
    }
    
    public void IncreaseNoClickabilityCounter() {
        m_ballsClickabilityCounter++;
        SetBoardClickable(false);
    }

    public void DecreaseNoClickabilityCounter() {
        m_ballsClickabilityCounter--;
        // Clamped at zero, so extra Decrease calls cannot push the counter negative and delay
        // later re-locking.
        if (m_ballsClickabilityCounter <= 0) {
            m_ballsClickabilityCounter = 0;
            SetBoardClickable(true);
        }
    }

    public void SetBoardClickable(bool clickable) {
        // Skips the walk over the grid when nothing changes.
        if (m_boardClickable == clickable) {
            return;
        }
        m_boardClickable = clickable;
        for (int i = 0; i < 7; i++) {
            for (int k = 0; k < 7; k++) {
                if (m_orderedBalls[i, k] != null) {
                    m_orderedBalls[i, k].SetClickable(clickable);
                }
            }
        }
    }

    public static GameBoardConfig GetBoardConfig(string boardResourceName) {
        // Resource paths sit under the "Boards/" folder, for example "Boards/" plus the level's
        // board name.
        return new GameBoardConfig(c_boardsFolderInResources + boardResourceName);
    }

    public void EndGame() {        
        TDLevelManager.m_Singleton.OnLevelFinished(GameModeManager.Singleton.CurrGameMode.TotalScore, false);
    }

    public void OnCompanionSelected(bool onlyFrozen, bool onlyUnfrozen) {        
        for (int i = 0; i < 7; i++) {
            for (int k = 0; k < 7; k++) {
                if (m_orderedBalls[i, k] == null) {
                    continue;
                }
                m_orderedBalls[i, k].OnCompanionSelected(onlyFrozen, onlyUnfrozen);
            }
        }
    }

    public void OnCompanionUnselected() {
        for (int i = 0; i < 7; i++) {
            for (int k = 0; k < 7; k++) {
                if (m_orderedBalls[i, k] == null) {
                    continue;
                }
                m_orderedBalls[i, k].OnCompanionUnselected();
            }
        }
    }

    public void OnLevelResurrected() {
        BlockBonusesCreation = false;
        TountsControl.Singleton.OnLevelResurrected();
    }

    /// <summary>
    /// Swaps the two grid cells and re-initializes each ball with its new coordinates. Both balls
    /// are then marked FallingDown so they animate to their new spots. BallsSwitching lasts only
    /// inside this method; it ends in BallsFallingDown, so the board settles and goes idle as after
    /// any drop.
    /// </summary>
    public void SwitchBallsOnBoard(Point2 firstBallPos, Point2 secondBallPos) {
        m_state = State.BallsSwitching;        
        GameBall firstBall = GetBallOnPos(firstBallPos);
        GameBall secondBall = GetBallOnPos(secondBallPos);
        SetBallOnPos(firstBall, secondBallPos);
        firstBall.Initalize(secondBallPos.x, secondBallPos.z);
        if (firstBall.m_animController != null) {
            firstBall.m_animController.OnBallStartedFalling();
        }
        firstBall.m_state = GameBall.State.FallingDown;
        SetBallOnPos(secondBall, firstBallPos);
        secondBall.Initalize(firstBallPos.x, firstBallPos.z);
        if (secondBall.m_animController != null) {
            secondBall.m_animController.OnBallStartedFalling();
        }
        secondBall.m_state = GameBall.State.FallingDown;
        m_state = State.BallsFallingDown;

    }

    /// <summary>
    /// Logs its start, waits two seconds and then clears the recent-touch flag; a touch restarts it
    /// before it runs out.
    /// </summary>
    private System.Collections.IEnumerator WasTheBoardTouched() {
        UnityEngine.Debug.Log("coroutine started");
        yield return new UnityEngine.WaitForSeconds(2);
        m_wasTheBallTouchedRecently = false;
    }

    private enum State {
        BallsFallingDown,
        BallsCollecting,
        BallsSwitching,
        Idle
    }
    public interface IEnterIdleStateListener {
        void OnEnterIdleState();
    }

}
