/*
 * Provides the same world-to-cell geometry as GameBoardMath for a 6 by 5 grid with 75-unit cells,
 * and adds match-three detection. HasBoardAnySets works on a grid of type values in which
 * GameBallPad.Tpe.Count marks an empty cell, and it only answers whether any horizontal or
 * vertical run of three exists. GetBoardBallSets works on the live ball grid: it gathers every run
 * of three or more along rows, then along columns, and merges runs that share a cell into one set.
 * The static Singleton field is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBoardMathPad : MonoBehaviour
{
    public Transform m_boardCenter;

    public static GameBoardMathPad Singleton = null;

    public const int c_boardWidth = 6;
    public const int c_boardHeight = 5;
    /// <summary>
    /// The grid spans 6 × 75 = 450 by 5 × 75 = 375 units, so the bottom-left corner lies 225 units
    /// left of m_boardCenter and 187.5 units below it.
    /// </summary>
    public const float c_boardFieldSize = 75f;

    public Vector2 BoardBottomLeft
    {
        get
        {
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
        Vector2 diff = worldPos - BoardBottomLeft;

        // Uses truncating division, so an offset of (160, 80) gives cell (2, 1). Offsets between
        // -75 and 0 also give 0, so callers that need a valid index use GetBoardPositionClamped.
        return new Point2((int)(diff.x / c_boardFieldSize),
                          (int)(diff.y / c_boardFieldSize));
    }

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

        // The upper edge is exclusive. An x exactly on the right edge would give 450 / 75 = column
        // 6, one past the last column, so it is pulled back by 0.001.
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

    public Vector2 GetPointPos(int x, int y)
    {
        Vector2 downLeft = BoardBottomLeft;
        // Cell centre: cell (0, 0) lies 37.5 units in from the bottom-left corner on each axis.
        return new Vector2(downLeft.x + x * c_boardFieldSize + c_boardFieldSize * 0.5f,
                           downLeft.y + y * c_boardFieldSize + c_boardFieldSize * 0.5f);
    }

    public List<Point2> GetAllBoardPointsInLine(float startX, float startY, float endX, float endY)
    {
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
        // The endpoints are made relative to the bottom-left corner before the call with the cell
        // size. A true return means the points are reversed before returning.
        bool needsReversal = MyMath.GetAllPointsOnFloorInALine(startX, startY, endX, endY, points, c_boardFieldSize);
        if (needsReversal)
            points.Reverse();

        return points;
    }
    
    /// <summary>
    /// Stops at the first run it finds; rows are scanned before columns.
    /// </summary>
    public bool HasBoardAnySets(GameBallPad.Tpe[,] balls)
    {
        if (HasSetsHorizontal(balls))
            return true;

        return HasSetsVertical(balls);
    }

    private bool HasSetsVertical(GameBallPad.Tpe[,] balls)
    {
        for (int x = 0; x < c_boardWidth; x++)
        {
            int count = 0;
            GameBallPad.Tpe type = GameBallPad.Tpe.Count;

            // A run-length scan per column. An empty cell (Count) becomes the new current type, so
            // it breaks any run, and the next filled cell restarts the count at 1. A column of
            // Red, Red, empty, Red, Red therefore yields no set.
            for (int y = 0; y < c_boardHeight; y++)
            {
                if (type == GameBallPad.Tpe.Count)
                {
                    if (balls[x, y] != GameBallPad.Tpe.Count)
                    {
                        count = 1;
                        type = balls[x, y];
                    }
                }
                else
                {
                    if (balls[x, y] == type)
                    {
                        count++;

                        if (count >= 3)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        count = 1;
                        type = balls[x, y];
                    }
                }
            }
        }

        return false;
    }

    private bool HasSetsHorizontal(GameBallPad.Tpe[,] balls)
    {
        for (int y = 0; y < c_boardHeight; y++)
        {
            int count = 0;
            GameBallPad.Tpe type = GameBallPad.Tpe.Count;

            // The same scan as HasSetsVertical, applied along each row.
            for (int x = 0; x < c_boardWidth; x++)
            {
                if (type == GameBallPad.Tpe.Count)
                {
                    if (balls[x, y] != GameBallPad.Tpe.Count)
                    {
                        count = 1;
                        type = balls[x, y];
                    }
                }
                else
                {
                    if (balls[x, y] == type)
                    {
                        count++;

                        if (count >= 3)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        count = 1;
                        type = balls[x, y];
                    }
                }
            }
        }

        return false;
    }

    public List<BoardSearchPieceSet> GetBoardBallSets(GameBallPad[,] balls)
    {
        List<BoardSearchPieceSet> piecesSets = new List<BoardSearchPieceSet>(3);

        GetBallSetsHorizontal(balls, piecesSets);
        GetBallSetsVertical(balls, piecesSets);

        // Merges overlapping runs. When set i shares a cell with an earlier set j, its cells are
        // folded into j, i is removed, and the scan restarts. The loop increment makes the next
        // checked index 1, which is enough because index 0 has no earlier set. A horizontal run at
        // (0..2, 1) and a vertical run at (1, 0..2) become one five-cell set.
        for (int i = 0; i < piecesSets.Count; i++)
		{
            for (int j = 0; j < i; j++) 
			{
			    if(TryToConnectSets(piecesSets[j], piecesSets[i]))
                {
                    piecesSets.RemoveAt(i);
                    i = 0;
                    break;
                }
			}
		}

        return piecesSets;
    }

    /// <summary>
    /// Only when the two sets share at least one cell does this add to set1 the cells of set2 that
    /// it lacks. set2 itself is left unchanged, and a true result tells the caller to drop it.
    /// </summary>
    private bool TryToConnectSets(BoardSearchPieceSet set1, BoardSearchPieceSet set2)
    {
        bool intersects = false;
        for (int i = 0; i < set1.pieces.Count && !intersects; i++)
        {
            for (int j = 0; j < set2.pieces.Count; j++)
            {
                if (set1.pieces[i].IsEqual(set2.pieces[j]))
                {
                    intersects = true;
                    break;
                }
            }
        }

        //No intersection points
        if (!intersects)
            return false;

        //Unite the two sets
        for (int i = 0; i < set2.pieces.Count; i++)
        {
            bool alreadyInSet = false;

            for (int j = 0; j < set1.pieces.Count; j++)
            {
                if (set1.pieces[j].IsEqual(set2.pieces[i]))
                {
                    alreadyInSet = true;
                    break;
                }
            }

            if(!alreadyInSet)
                set1.pieces.Add(set2.pieces[i]);
        }

        return true;
    }

    private void GetBallSetsHorizontal(GameBallPad[,] balls, List<BoardSearchPieceSet> piecesSets)
    {
        //check horizontal
        for (int y = 0; y < c_boardHeight; y++)
        {
            // Reads .Type on every cell, so the grid must be completely filled. A run is emitted
            // when the type changes with a count of 3 or more, listing cells x - 1 down to x -
            // count.
            int count = 1;
            GameBallPad.Tpe type = balls[0, y].Type;

            for (int x = 1; x < c_boardWidth; x++)
            {
                if (balls[x, y].Type == type)
                {
                    count++;
                }
                else
                {
                    if (count >= 3)
                    {
                        BoardSearchPieceSet piecesSet = new BoardSearchPieceSet();

                        for (int i = x - 1; i >= x - count; i--)
                        {
                            piecesSet.pieces.Add(new Point2(i, y));
                        }

                        piecesSets.Add(piecesSet);
                    }

                    count = 1;
                    type = balls[x, y].Type;
                }

                // A run that reaches the last column is never closed by a type change, so it is
                // emitted here. Row R, R, G, G, G, G reaches x = 5 with count 4 and yields cells
                // 5, 4, 3, 2. Row R, R, R, G, B, B instead emits cells 2, 1, 0 at x = 3.
                if (x == c_boardWidth -1 && count >= 3)
                {
                    BoardSearchPieceSet piecesSet = new BoardSearchPieceSet();

                    for (int i = x; i >= c_boardWidth - count; i--)
                    {
                        piecesSet.pieces.Add(new Point2(i, y));
                    }

                    piecesSets.Add(piecesSet);
                }
            }
        }
    }

    private void GetBallSetsVertical(GameBallPad[,] balls, List<BoardSearchPieceSet> piecesSets)
    {
        //check vertical
        for (int x = 0; x < c_boardWidth; x++)
        {
            // The same scan as GetBallSetsHorizontal, going up each column. The top-row check
            // closes runs that reach row 4.
            int count = 1;
            GameBallPad.Tpe type = balls[x, 0].Type;

            for (int y = 1; y < c_boardHeight; y++)
            {
                if (balls[x, y].Type == type)
                {
                    count++;
                }
                else
                {
                    if (count >= 3)
                    {
                        BoardSearchPieceSet piecesSet = new BoardSearchPieceSet();

                        for (int i = y - 1; i >= y - count; i--)
                        {
                            piecesSet.pieces.Add(new Point2(x, i));
                        }

                        piecesSets.Add(piecesSet);
                    }

                    count = 1;
                    type = balls[x, y].Type;
                }

                if (y == c_boardHeight -1 && count >= 3)
                {
                    BoardSearchPieceSet piecesSet = new BoardSearchPieceSet();

                    for (int i = y; i >= c_boardHeight - count; i--)
                    {
                        piecesSet.pieces.Add(new Point2(x, i));
                    }

                    piecesSets.Add(piecesSet);
                }
            }
        }
    }

    public class BoardSearchPieceSet
    {
        /// <summary>
        /// Cells of one run or merged group; a merged set lists the earlier run's cells first.
        /// </summary>
        public List<Point2> pieces = new List<Point2>(3);
    }
}
