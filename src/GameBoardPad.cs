/*
 * Owns the live 6 by 5 grid of GameBallPad objects and drives it through a three-state loop run
 * from Update. Initialize fills the grid and starts the falling state: it uses a fixed layout when
 * no contest type is set, or random types that form no runs of three otherwise. Whenever no ball
 * reports busy, the board collects the runs found by GameBoardMathPad one set at a time. It then
 * drops the remaining balls into null cells, spawns new balls above them and falls again; once no
 * holes are left it returns to Idle and tells the game mode and TutorialManager. Every cast of
 * CurrGameMode to GameModeDragBasicMode requires that mode to be active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Collects funcionality oriented soley to board operations.
/// </summary>
public class GameBoardPad : MonoBehaviour
{
    public GameBallPad[] m_ballPrefabs;

    private GameBoardMathPad m_boardMath;
    /// <summary>
    /// Indexed [x, y] with 6 columns and 5 rows. Cells can be null, and the hole-counting code
    /// treats null as empty.
    /// </summary>
    public GameBallPad[,] m_orderedBalls = new GameBallPad[GameBoardMathPad.c_boardWidth, GameBoardMathPad.c_boardHeight];

    private State m_state = State.Idle;
    
    /// <summary>
    /// Sets waiting to be collected, consumed from index 0. The whole list is replaced each time
    /// sets are searched.
    /// </summary>
    private List<GameBoardMathPad.BoardSearchPieceSet> m_setsPendingRemove = new List<GameBoardMathPad.BoardSearchPieceSet>(1);

    #region Properties

    public GameBallPad[,] OrderedBalls
    {
        get { return m_orderedBalls; }
    }

    public static GameBoardPad Singleton { get; set; }

    public Vector3 LastCollectionPlace { get; private set; }

    #endregion

    #region Unity Methods

    void Awake()
    {
        Singleton = this;
        m_boardMath = GetComponent<GameBoardMathPad>();
    }

	void Start ()
    {
    }

    #endregion
    
    public void Initialize()
    {
        if (InformationExchanger.Singleton.m_nextContestTpe == InformationExchanger.ContestTypes.None)
        {
            //Gameplay is not influenced by creating balls non-randomly
            GameBallPad.Tpe[,] board = GetTutorialBoard();

            for (int x = 0; x < GameBoardMathPad.c_boardWidth; x++)
            {
                for (int y = 0; y < GameBoardMathPad.c_boardHeight; y++)
                {
                    GameBallPad ball = CreateBall(x, y, board[x, y]);
                    ball.StartFallingDownFrom(y);
                }
            }
        }
        else
        {
            // Every cell starts as Tpe.Count, the empty marker that HasBoardAnySets skips, so each
            // new ball is checked only against cells already filled. Filling goes column by column
            // from the bottom.
            GameBallPad.Tpe[,] typesBufferFilled = new GameBallPad.Tpe[GameBoardMathPad.c_boardWidth, GameBoardMathPad.c_boardHeight];
            for (int x = 0; x < GameBoardMathPad.c_boardWidth; x++)
            {
                for (int y = 0; y < GameBoardMathPad.c_boardHeight; y++)
                {
                    typesBufferFilled[x, y] = GameBallPad.Tpe.Count;
                }
            }

            for (int x = 0; x < GameBoardMathPad.c_boardWidth; x++)
            {
                for (int y = 0; y < GameBoardMathPad.c_boardHeight; y++)
                {
                    GameBallPad ball = CreateRandomBallNoThrees(x, y, typesBufferFilled);
                    ball.StartFallingDownFrom(y);
                }
            }
        }
        
        // Update takes the board on from here once every ball has stopped being busy.
        m_state = State.BallsFallingDown;
    }

    void OnDestroy()
    {
        Singleton = null;
    }

    private GameBallPad CreateRandomBall(int boardX, int boardY)
    {
        int ballNum = RandomKeeper.Singleton.Range(0, m_ballPrefabs.Length);
        return CreateBall(boardX, boardY, m_ballPrefabs[ballNum]);
    }

    private GameBallPad CreateRandomBallNoThrees(int boardX, int boardY, GameBallPad.Tpe[,] typesBufferFilled)
    {
        List<GameBallPad.Tpe> typesPossible = new List<GameBallPad.Tpe>(6);
        for (int i = 0; i < 6; i++)
        {
            typesPossible.Add((GameBallPad.Tpe)i);
        }

        // Draws from the six types 0..5 without replacement, dropping any type that would complete
        // a run of three. If all six are dropped, the loop ends with the last type tried still in
        // the buffer, and that type is used.
        while (typesPossible.Count > 0)
        {
            int dice = RandomKeeper.Singleton.Range(0, typesPossible.Count);
            typesBufferFilled[boardX, boardY] = typesPossible[dice];

            if (GameBoardMathPad.Singleton.HasBoardAnySets(typesBufferFilled))
            {
                typesPossible.RemoveAt(dice);
            }
            else
            {
                break;
            }
        }

        GameBallPad prefab = GetBallPrefab(typesBufferFilled[boardX, boardY]);
        return CreateBall(boardX, boardY, prefab);
    }

    public GameBallPad CreateBall(int boardX, int boardY, GameBallPad.Tpe tpe)
    {
        return CreateBall(boardX, boardY, GetBallPrefab(tpe));
    }

    /// <summary>
    /// Instantiates the ball at the cell centre, parents it under the board and records it in
    /// m_orderedBalls, overwriting any reference already in that cell.
    /// </summary>
    public GameBallPad CreateBall(int boardX, int boardY, GameBallPad prefab)
    {
        Vector3 pos = m_boardMath.GetPointPos(boardX, boardY);
        GameBallPad ball = (GameBallPad)Instantiate(prefab, pos, Quaternion.identity);

        ball.transform.SetParent(this.transform);
        ball.Initalize(boardX, boardY);

        m_orderedBalls[boardX, boardY] = ball;

        return ball;
    }
    
    void Update()
    {
        if (m_state == State.BallsFallingDown)
        {
            UpdateBallsFallingDown();
        }
        else if (m_state == State.RemovingSets)
        {
            UpdateRemovingSets();
        }
    }

    private void TryToStartRemovingSetsStateOrGoToIdle()
    {
        // Sets are searched even after a drag that made none. With an empty list,
        // RemoveNextSetFromPendingList goes straight to OnAllSetsRemoved, which returns to Idle if
        // no cell is null. The streak begins only when at least one set exists.
        m_setsPendingRemove = m_boardMath.GetBoardBallSets(m_orderedBalls);

        if (m_setsPendingRemove.Count > 0)
            ((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).BeginStreakIfNotActive();

        m_state = State.RemovingSets;
        RemoveNextSetFromPendingList();
    }

    private void UpdateRemovingSets()
    {
        if (!AreBallsBusy())
            RemoveNextSetFromPendingList();
    }

    private void RemoveNextSetFromPendingList()
    {
        if (m_setsPendingRemove.Count == 0)
        {
            OnAllSetsRemoved();
            return;
        }

        //There are some sets on pi pending list - take next one and throw it away
        GameBoardMathPad.BoardSearchPieceSet set = m_setsPendingRemove[0];
        m_setsPendingRemove.RemoveAt(0);

        // The collection place is computed before the balls collect themselves, so it reflects the
        // set's full shape.
        SetCollectionPlaceForSet(set);

        ((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).OnSetCollected(set);
        for (int i = 0; i < set.pieces.Count; i++)
        {
            // Every cell of the set must still hold a ball here; merged sets list each cell only
            // once.
            m_orderedBalls[set.pieces[i].x, set.pieces[i].z].CollectSelf();
        }
    }

    /// <summary>
    /// Picks the piece with the smallest sum of squared distances to all pieces. In a run of three
    /// 75-unit cells the sums are 28125, 11250 and 28125, so the middle piece wins. In a run of
    /// four, the two inner pieces tie at 33750, so the place is their midpoint. The set must be
    /// non-empty, or index -1 is read.
    /// </summary>
    private void SetCollectionPlaceForSet(GameBoardMathPad.BoardSearchPieceSet set)
    {
        float shortesDistFromAll = 100000000000;
        int middlePieceInd = -1;
        int middlePieceInd2 = -1;

        for (int i = 0; i < set.pieces.Count; i++)
        {
            float distFromAll = 0;
            Vector2 currPoint = GameBoardMathPad.Singleton.GetPointPos(set.pieces[i].x, set.pieces[i].z);
            for (int j = 0; j < set.pieces.Count; j++)
            {
                Vector2 currPoint2 = GameBoardMathPad.Singleton.GetPointPos(set.pieces[j].x, set.pieces[j].z);
                distFromAll += (currPoint2 - currPoint).sqrMagnitude;
            }

            // A sum within 0.1 of the best counts as a tie and records the later piece; a strictly
            // smaller sum clears the tie.
            if (Mathf.Abs(distFromAll - shortesDistFromAll) < 0.1f)
            {
                middlePieceInd2 = i;
            }
            else if (distFromAll < shortesDistFromAll)
            {
                shortesDistFromAll = distFromAll;
                middlePieceInd = i;
                middlePieceInd2 = -1;
            }
        }

        float zDepth = 1f;
        Vector2 collectionMiddle = GameBoardMathPad.Singleton.GetPointPos(set.pieces[middlePieceInd].x, set.pieces[middlePieceInd].z);
        LastCollectionPlace = new Vector3(collectionMiddle.x, collectionMiddle.y, zDepth);
        if (middlePieceInd2 != -1)
        {
            Vector2 collectionMiddle2 = GameBoardMathPad.Singleton.GetPointPos(set.pieces[middlePieceInd2].x, set.pieces[middlePieceInd2].z);
            Vector2 total = (collectionMiddle2 + collectionMiddle) * 0.5f;
            LastCollectionPlace = new Vector3(total.x, total.y, zDepth);
        }
    }

    private void UpdateBallsFallingDown()
    {
        if (!AreBallsBusy())
        {
            TryToStartRemovingSetsStateOrGoToIdle();
        }
    }

    private GameBallPad GetBallPrefab(GameBallPad.Tpe tpe)
    {
        // Returns the first prefab whose Type matches, or null when none does.
        for (int i = 0; i < m_ballPrefabs.Length; i++)
        {
            if (m_ballPrefabs[i].Type == tpe)
            {
                return m_ballPrefabs[i];
            }
        }

        return null;
    }

    private void OnAllSetsRemoved()
    {
        bool noBallsToFallAtAll = true;

        //Make balls fall down into holes
        for (int x = 0; x < GameBoardMathPad.c_boardWidth; x++)
        {
            // Counts null cells from the bottom of each column. Every ball with holesHere holes
            // below it is told to fall to y - holesHere.
            int holesHere = 0;
            for (int y = 0; y < GameBoardMathPad.c_boardHeight; y++)
            {
                if (m_orderedBalls[x, y] == null)
                {
                    holesHere++;
                    continue;
                }

                if (holesHere == 0)
                    continue;

                m_orderedBalls[x, y].StartFallingDownTo(x, y - holesHere);
            }

            noBallsToFallAtAll = noBallsToFallAtAll && (holesHere == 0);

            // New balls fill the top holesHere rows. With 5 rows and 2 holes, they are created at
            // rows 3 and 4 with falling offsets 0 and 1.
            for (int i = 0; i < holesHere; i++)
            {
                GameBallPad newBall = CreateRandomBall(x, GameBoardMathPad.c_boardHeight - holesHere + i);
                newBall.StartFallingDownFrom(i);
            }
        }

        // Only a pass with no null cell anywhere ends the cascade; otherwise the falling state
        // repeats the search for new sets.
        if (noBallsToFallAtAll)
        {
            StartIdleState();
        }
        else
        {
            m_state = State.BallsFallingDown;
        }
    }

    /// <summary>
    /// Each time the board settles, this ends the streak and notifies the game mode and the
    /// tutorial.
    /// </summary>
    private void StartIdleState()
    {
        m_state = State.Idle;
        ((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).EndStreak();
        ((GameModeDragBasicMode)GameModeManager.Singleton.CurrGameMode).OnBoardEnteredIdle();
        TutorialManager.Singleton.OnBoardEnteredIdle();
    }

    /// <summary>
    /// The board also counts as busy while the HUD score display is busy, even when its state is
    /// Idle.
    /// </summary>
    public bool IsBoardBusy()
    {
        bool isBusy = m_state != State.Idle;
        
        isBusy = isBusy || AreBallsBusy();
        isBusy = isBusy || HUDScoreDisplayControl.Singleton.IsBusy;

        return isBusy;
    }

    private bool AreBallsBusy()
    {
        bool ballsBusy = false;
        for (int x = 0; x < GameBoardMathPad.c_boardWidth; x++)
        {
            for (int y = 0; y < GameBoardMathPad.c_boardHeight; y++)
            {
                if (m_orderedBalls[x, y] != null)
                {
                    ballsBusy = ballsBusy || m_orderedBalls[x, y].IsBusy;
                }
            }
        }

        return ballsBusy;
    }

    public void SetBallOnPos(GameBallPad ball, Point2 pos)
    {
        m_orderedBalls[pos.x, pos.z] = ball;
    }

    /// <summary>
    /// Copies the reference only, so the from cell still points at the same ball until the caller
    /// overwrites it.
    /// </summary>
    public void ChangeBallPos(Point2 from, Point2 to)
    {
        m_orderedBalls[to.x, to.z] = m_orderedBalls[from.x, from.z];
    }

    public GameBallPad GetBallOnPos(Point2 pos)
    {
        return m_orderedBalls[pos.x, pos.z];
    }

    /// <summary>
    /// Entry point after a drag. It skips the falling state and searches for sets at once.
    /// </summary>
    public void OnBallFinishedDrag()
    {
        TryToStartRemovingSetsStateOrGoToIdle();
    }

    private GameBallPad.Tpe[,] GetTutorialBoard()
    {
        GameBallPad.Tpe[,] pointsArray;

        pointsArray = new GameBallPad.Tpe[,]{{GameBallPad.Tpe.Red, GameBallPad.Tpe.Red, GameBallPad.Tpe.Yellow, GameBallPad.Tpe.Violet, GameBallPad.Tpe.Blue},
                                             {GameBallPad.Tpe.Blue,GameBallPad.Tpe.Blue, GameBallPad.Tpe.Red,    GameBallPad.Tpe.Green,  GameBallPad.Tpe.Red},
                                             {GameBallPad.Tpe.Green,GameBallPad.Tpe.Green,GameBallPad.Tpe.Blue,GameBallPad.Tpe.Violet, GameBallPad.Tpe.Green},
                                             {GameBallPad.Tpe.LightBlue,GameBallPad.Tpe.LightBlue,GameBallPad.Tpe.Green,GameBallPad.Tpe.Green,GameBallPad.Tpe.Red},
                                             {GameBallPad.Tpe.Violet, GameBallPad.Tpe.Violet,GameBallPad.Tpe.LightBlue,GameBallPad.Tpe.Yellow,GameBallPad.Tpe.Blue},
                                             {GameBallPad.Tpe.Yellow,GameBallPad.Tpe.Yellow, GameBallPad.Tpe.Violet, GameBallPad.Tpe.LightBlue,GameBallPad.Tpe.Blue}
        };
        return pointsArray;
    }

    /// <summary>
    /// Has no null checks, so every cell must hold a ball.
    /// </summary>
    public void SetBoardClickable(bool clickable)
    {
        for (int x = 0; x < GameBoardMathPad.c_boardWidth; x++)
        {
            for (int y = 0; y < GameBoardMathPad.c_boardHeight; y++)
            {
                m_orderedBalls[x, y].SetClickable(clickable);
            }
        }
    }

    /// <summary>
    /// Update acts only in BallsFallingDown and RemovingSets; in Idle the board waits for
    /// OnBallFinishedDrag.
    /// </summary>
    private enum State
    {
        BallsFallingDown,
        RemovingSets,
        Idle,
    }
}
