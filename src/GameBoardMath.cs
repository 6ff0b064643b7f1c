/*
 * Maps between world positions and cells of a 7 by 7 grid centred on m_boardCenter, and answers
 * grid questions about the board's ball array. Every geometry result is derived from
 * BoardBottomLeft, so moving the centre transform moves the whole grid. Static helpers count
 * normal colour balls per type, rank types by how often they occur and pick a new ball type from
 * difficulty-weighted odds, reading the colour count from the current game mode. Instance helpers
 * flood-fill connected same-colour balls from a cell and choose which neighbour of a multicolour
 * ball gives the largest such set. The static Singleton field is set in Awake and cleared in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBoardMath : MonoBehaviour
{
    /// <summary>
    /// Centre of the grid in world space. Both corner properties read its position on every access,
    /// so it must be assigned before any geometry call.
    /// </summary>
    public Transform m_boardCenter;

    public static GameBoardMath Singleton = null;

    public const int c_boardWidth = 7;
    public const int c_boardHeight = 7;
    /// <summary>
    /// Side length of one square cell in world units, so the grid spans 7 × 55 = 385 units on each
    /// axis.
    /// </summary>
    public const float c_boardFieldSize = 55f;

    public Vector2 BoardBottomLeft
    {
        get
        {
            // Half the grid extent is 55 × 7 × 0.5 = 192.5, so a centre at (0, 0) gives a
            // bottom-left corner of (-192.5, -192.5).
            float x = m_boardCenter.position.x - c_boardFieldSize * c_boardWidth * 0.5f;
            float y = m_boardCenter.position.y - c_boardFieldSize * c_boardHeight * 0.5f;
            return new Vector2(x, y);
        }
    }

    public Vector2 BoardTopRight
    {
        get
        {
            float x = m_boardCenter.position.x + c_boardFieldSize * c_boardWidth * 0.5f;
            float y = m_boardCenter.position.y + c_boardFieldSize * c_boardHeight * 0.5f;
            return new Vector2(x, y);
        }
    }
    
    void Awake()
    {
        Singleton = this;
    }

    void OnDestroy()
    {
        Singleton = null;
    }

    public Point2 GetBoardPosition(Vector2 worldPos)
    {
        // The offset from the bottom-left corner is divided by the cell size, and the int cast
        // truncates toward zero, so an offset of 120 gives 120 / 55 = 2.18, which is column 2.
        // Offsets between -55 and 0 also give 0, so results may lie outside 0..6;
        // GetBoardPositionClamped clamps them.
        Vector2 diff = worldPos - BoardBottomLeft;

        return new Point2((int)(diff.x / c_boardFieldSize),
                          (int)(diff.y / c_boardFieldSize));
    }

    /// <summary>
    /// Returns true only for indices in 0..6 on both axes. The flood fill uses it to reject
    /// neighbours past the edge.
    /// </summary>
    public bool IsOnBoard(int x, int z)
    {
        if (x < 0)
            return false;
        if (z < 0)
            return false;
        if (x >= c_boardWidth)
            return false;
        if (z >= c_boardHeight)
            return false;

        return true;
    }

    /// <summary>
    /// Clamps each coordinate independently into 0..6, so (-2, 9) becomes (0, 6).
    /// </summary>
    public void ClampPointToBoard(ref Point2 point)
    {
        if (point.x < 0)
            point.x = 0;
        if (point.z < 0)
            point.z = 0;
        if (point.x >= c_boardWidth)
            point.x = c_boardWidth - 1;
        if (point.z >= c_boardHeight)
            point.z = c_boardHeight - 1;
    }

    public Vector3 ClampPosToBoard(Vector3 worldPos)
    {
        Vector2 boardDownLeft = BoardBottomLeft;
        Vector2 boardTopRight = BoardTopRight;

        if (worldPos.x < boardDownLeft.x)
            worldPos.x = boardDownLeft.x;
        if (worldPos.y < boardDownLeft.y)
            worldPos.y = boardDownLeft.y;

        // The upper edge is exclusive. A position exactly on the right edge would map to 385 / 55
        // = column 7, so it is pulled back by 0.001 to land in column 6. The z component passes
        // through unchanged.
        if (worldPos.x >= boardTopRight.x)
            worldPos.x = boardTopRight.x - 0.001f;
        if (worldPos.y >= boardTopRight.y)
            worldPos.y = boardTopRight.y - 0.001f;

        return worldPos;
    }

    public Point2 GetBoardPositionClamped(Vector2 worldPos)
    {
        Point2 point = GetBoardPosition(worldPos);
        ClampPointToBoard(ref point);
        return point;
    }

    /// <summary>
    /// Returns the centre of cell (x, y): the corner, plus x whole cells, plus half a cell. Cell
    /// (0, 0) therefore lies 27.5 units in from the bottom-left corner on each axis.
    /// </summary>
    public Vector2 GetPointPos(int x, int y)
    {
        Vector2 downLeft = BoardBottomLeft;
        return new Vector2(downLeft.x + x * c_boardFieldSize + c_boardFieldSize * 0.5f,
                           downLeft.y + y * c_boardFieldSize + c_boardFieldSize * 0.5f);
    }

    public List<Point2> GetAllBoardPointsInLine(float startX, float startY, float endX, float endY)
    {
        // The endpoints are made relative to the bottom-left corner before they go to MyMath with
        // the cell size. When that call returns true, the collected points are reversed before
        // returning.
        Vector3 down = BoardBottomLeft;
        float startX2 = startX - down.x;
        float endX2 = endX - down.x;
        float startY2 = startY - down.y;
        float endY2 = endY - down.y;
        startX = startX2;
        endX = endX2;
        startY = startY2;
        endY = endY2;
        
        List<Point2> points = new List<Point2>();
        bool needsReversal = MyMath.GetAllPointsOnFloorInALine(startX, startY, endX, endY, points, c_boardFieldSize);
        if (needsReversal)
            points.Reverse();

        return points;
    }

    public static GameBall.Tpe GetBallForPosWithDifficulty(float difficulty, GameBall[,] orderedBalls)
    {
        //Get (still) ocurring balls sorted from most to least common (GameBall.Tpe enum as index)
        List<GameBall.Tpe> sortedOcurringBalls = GetSortedOcurringBalls(orderedBalls);

        // One weight per ranked type, where index 0 is the type most common on the board. With
        // difficulty 1 and five colours the weights are 2, 1.5, 1, 0.55, 0.55; with difficulty -1
        // they are 0.1, 0.5, 1, 1.45, 1.45. Positive difficulty therefore favours types that are
        // already plentiful. Entries past index 4 stay 0.
        float[] balans = new float[sortedOcurringBalls.Count];

        if (balans.Length > 0)
            balans[0] = Mathf.Max(0.1f, 1f + difficulty);
        if (balans.Length > 1)
            balans[1] = Mathf.Max(0.1f, 1f + difficulty * 0.5f);
        if (balans.Length > 2)
            balans[2] = 1f;

        // Falls linearly with difficulty: 1 at difficulty 0 and 0.55 at difficulty 1, with a floor
        // of 0.1 reached at difficulty 2.
        float restWeight = 0.1f + 0.9f * (1f - 0.5f * difficulty);
        restWeight = Mathf.Max(0.1f, restWeight);
        if (balans.Length > 3)
            balans[3] = restWeight;
        if (balans.Length > 4)
            balans[4] = restWeight;

        // Only for positive difficulty, and only when the contest type is not None, the top weight
        // gains an extra difficulty × bonusMul. The sum covers NumColors entries, which equals the
        // array length because GetSortedOcurringBalls returns one entry per colour. With weights
        // 2, 1.5, 1, 0.55, 0.55 the sum is 5.6, and the top share is 2 / 5.6 ≈ 0.357.
        if (difficulty > 0 && InformationExchanger.Singleton.m_nextContestTpe != InformationExchanger.ContestTypes.None)
        {
            float sum = 0f;
            for (int i = 0; i < GameModeManager.Singleton.CurrGameMode.NumColors; i++)
            {
                sum += balans[i];
            }

            float mostCommonBallPercent = balans[0] / sum;
            float bonusMul = GetBoardBalanceDiffBonusMul(mostCommonBallPercent, orderedBalls);

            balans[0] += difficulty * bonusMul;
        }

        // The drawn index selects from the ranked list, so the weights apply by rank rather than
        // to a fixed colour.
        int dice = MyMath.DiceForWeight(balans);
        return sortedOcurringBalls[dice];
    }

    public static List<GameBall.Tpe> GetSortedOcurringBalls(GameBall[,] orderedBalls)
    {
        int numPossibleBalls = GameModeManager.Singleton.CurrGameMode.NumColors;

        //Calulate how many balls of each tpe ocur on board
        int[] ocurringBalls = GetNumBallsOnBoardOfTpe(orderedBalls);

        //Create list of ball types sorted from most to least ocurring on the board.
        List<GameBall.Tpe> sortedOcurringBalls = new List<GameBall.Tpe>(numPossibleBalls);
        // This is an insertion sort by descending count. A type is inserted before the first entry
        // with a strictly smaller count and is otherwise appended, so ties keep ascending enum
        // order. Counts 3, 5, 5, 1 give the order 1, 2, 0, 3, and the list always ends with
        // NumColors entries.
        for (int i = 0; i < numPossibleBalls; i++)
        {
            bool inserted = false;

            for (int a = 0; a < sortedOcurringBalls.Count; a++)
            {
                int num1 = ocurringBalls[(int)sortedOcurringBalls[a]];
                int num2 = ocurringBalls[i];
                if (num2 > num1)
                {
                    sortedOcurringBalls.Insert(a, (GameBall.Tpe)i);
                    inserted = true;
                    break;
                }
            }

            if (!inserted)
            {
                sortedOcurringBalls.Add((GameBall.Tpe)i);
            }
        }

        return sortedOcurringBalls;
    }

    /// <summary>
    /// Counts only non-null balls that pass IsNormalColorBall, indexed by their m_tpe. The array
    /// has NumColors slots, so every normal colour ball's type must be below NumColors.
    /// </summary>
    public static int[] GetNumBallsOnBoardOfTpe(GameBall[,] orderedBalls)
    {
        int numPossibleBalls = GameModeManager.Singleton.CurrGameMode.NumColors;
        int[] result = new int[numPossibleBalls];

        for (int y = 0; y < c_boardHeight; y++)
        {
            for (int x = 0; x < c_boardWidth; x++)
            {
                if (orderedBalls[x,y] == null)
                    continue;
                if (!GameBall.IsNormalColorBall(orderedBalls[x, y]))
                    continue;

                result[(int)(orderedBalls[x, y].m_tpe)]++;
            }
        }

        return result;
    }

    /// <summary>
    /// Tries the right, left, upper and lower neighbours in that order. A later neighbour wins only
    /// with a strictly larger set, so ties go to the earlier direction. When no neighbour
    /// qualifies, the result is null and setSize is 0.
    /// </summary>
    public GameBall GetBestNegithbourToCollectMulticolorBall(GameBall[,] balls, Point2 multicolorPos, out int setSize)
    {
        GameBall result = null;

        BoardSearchPieceSet currBestSet = null;
        if (ReplaceSetIfBiggerThanSet(balls, ref currBestSet, new Point2(multicolorPos.x + 1, multicolorPos.z)))
        {
            result = balls[multicolorPos.x + 1, multicolorPos.z];
        }
        if (ReplaceSetIfBiggerThanSet(balls, ref currBestSet, new Point2(multicolorPos.x - 1, multicolorPos.z)))
        {
            result = balls[multicolorPos.x - 1, multicolorPos.z];
        }
        if (ReplaceSetIfBiggerThanSet(balls, ref currBestSet, new Point2(multicolorPos.x, multicolorPos.z + 1)))
        {
            result = balls[multicolorPos.x, multicolorPos.z + 1];
        }
        if (ReplaceSetIfBiggerThanSet(balls, ref currBestSet, new Point2(multicolorPos.x, multicolorPos.z - 1)))
        {
            result = balls[multicolorPos.x, multicolorPos.z - 1];
        }

        if (currBestSet != null)
            setSize = currBestSet.pieces.Count;
        else
            setSize = 0;

        return result;
    }

    /// <summary>
    /// Off-board, empty, non-normal and non-positive-colour cells are rejected before the flood
    /// fill runs, so only the remaining cells can replace bestSet.
    /// </summary>
    private bool ReplaceSetIfBiggerThanSet(GameBall[,] balls, ref BoardSearchPieceSet bestSet, Point2 newStartPos)
    {
        if (newStartPos.x < 0)
            return false;
        if (newStartPos.z < 0)
            return false;
        if (newStartPos.x >= c_boardWidth)
            return false;
        if (newStartPos.z >= c_boardHeight)
            return false;
        if (balls[newStartPos.x, newStartPos.z] == null)
            return false;
        if (!GameBall.IsNormalColorBall(balls[newStartPos.x, newStartPos.z]))
            return false;
        if (!GameModeManager.Singleton.CurrGameMode.IsPositiveColor(balls[newStartPos.x, newStartPos.z].m_tpe))
            return false;

        BoardSearchPieceSet set = GetBallsSet(balls, newStartPos);
        if (bestSet == null || set.pieces.Count > bestSet.pieces.Count)
        {
            bestSet = set;
            return true;
        }

        return false;
    }

    public BoardSearchPieceSet GetBallsSet(GameBall[,] balls, Point2 startPoint)
    {
        GameBall startBall  = balls[startPoint.x, startPoint.z];
        BoardSearchPieceSet set = new BoardSearchPieceSet();
        List<Point2> processList = new List<Point2>(50);

        processList.Add(startPoint);

        // Breadth-first flood fill in which processList acts as a queue read from index 0. A cell
        // can be queued more than once, so each dequeued cell is checked against the pieces
        // already collected and skipped if present. That check is linear, which makes the search
        // quadratic in set size. Colour matching always compares against the start ball, not the
        // current ball.
        while (processList.Count > 0)
        {
            bool isAlreadyProcessed = false;
            for (int i = 0; i < set.pieces.Count; i++)
            {
                if (set.pieces[i].IsEqual(processList[0]))
                {
                    isAlreadyProcessed = true;
                    break;
                }
            }

            if (!isAlreadyProcessed)
            {
                GameBall currBall = balls[processList[0].x, processList[0].z];
                set.pieces.Add(processList[0]);
                
                // Neighbours are explored only in directions where the current ball has an output.
                // AddToProcessListIfNeeded then requires the neighbour to accept input for the
                // same direction value.
                if (currBall.HasOutputInDirection(GameBall.ConnectionDir.Left))
                {
                    AddToProcessListIfNeeded(GameBall.ConnectionDir.Left, processList[0].x - 1, processList[0].z, startBall, balls, processList);
                }
                if (currBall.HasOutputInDirection(GameBall.ConnectionDir.Down))
                {
                    AddToProcessListIfNeeded(GameBall.ConnectionDir.Down, processList[0].x, processList[0].z - 1, startBall, balls, processList);
                }
                if (currBall.HasOutputInDirection(GameBall.ConnectionDir.Right))
                {
                    AddToProcessListIfNeeded(GameBall.ConnectionDir.Right, processList[0].x + 1, processList[0].z, startBall, balls, processList);
                }
                if (currBall.HasOutputInDirection(GameBall.ConnectionDir.Up))
                {
                    AddToProcessListIfNeeded(GameBall.ConnectionDir.Up, processList[0].x, processList[0].z + 1, startBall, balls, processList);
                }
            }

            processList.RemoveAt(0);
        }

        return set;
    }

    /// <summary>
    /// A neighbour is queued only if it is on the board, holds a ball, shares a colour with the
    /// start ball, accepts input for outputDir and is not frozen. The start cell itself is never
    /// tested for being frozen.
    /// </summary>
    private void AddToProcessListIfNeeded(GameBall.ConnectionDir outputDir, int toX, int toZ, GameBall startBall, GameBall[,] balls, List<Point2> ballsToProcess)
    {
        if (!IsOnBoard(toX, toZ))
            return;

        if (balls[toX, toZ] == null)
            return;

        if (!GameBall.ShareColor(startBall, balls[toX, toZ]))
            return;

        if (!balls[toX, toZ].HasInputInDirection(outputDir))
            return;

        if (balls[toX, toZ].IsFrozen())
            return;

        ballsToProcess.Add(new Point2(toX, toZ));
    }

    /// <summary>
    /// Reads GameBoard.Singleton.OrderedBalls with no null checks, so all 49 cells must hold a ball
    /// when this runs.
    /// </summary>
    public void UpdateDecoratorsOnAllGameBoardBalls()
    {
        for (int x = 0; x < c_boardWidth; x++)
        {
            for (int z = 0; z < c_boardHeight; z++)
            {
                GameBoard.Singleton.OrderedBalls[x, z].DecorateIfNeeded();
            }
        }
    }

    /// <summary>
    /// Returns 0 while fewer than 10 normal colour balls are on the board. Otherwise it compares
    /// the largest type's share with the wanted share: the result is 0 when they match and 1 when
    /// the largest share equals the even share 1 / NumColors. For example, a wanted share of 0.357,
    /// five colours and 20 balls with at most 5 of one type gives (0.357 - 0.25) / (0.357 - 0.2) ≈
    /// 0.68.
    /// </summary>
    private static float GetBoardBalanceDiffBonusMul(float wantedBallPercent, GameBall[,] orderedBall)
    {
        int[] ballsNum = GetNumBallsOnBoardOfTpe(orderedBall);

        int sum = ballsNum[0];
        int maxBallNum = ballsNum[0];
        for (int i = 1; i < ballsNum.Length; i++)
        {
            sum += ballsNum[i];

            if (maxBallNum < ballsNum[i])
                maxBallNum = ballsNum[i];
        }

        if (sum < 10)
            return 0f;

        float avgNum = 1f / GameModeManager.Singleton.CurrGameMode.NumColors;
        float currNum = (float)(maxBallNum) / (float)(sum);

        // A board already more lopsided than the wanted share gets no bonus.
        if (currNum > wantedBallPercent)
            return 0f;

        float result = (wantedBallPercent - currNum) / (wantedBallPercent - avgNum);
        return result;
    }

    /// <summary>
    /// Cells of one found set, in discovery order; GetBallsSet adds the start cell first.
    /// </summary>
    public class BoardSearchPieceSet
    {
        public List<Point2> pieces = new List<Point2>(3);
    }
}
