using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grid and dice helpers for the boards.
/// </summary>
public static class MyMath
{
    /// <summary>
    /// Picks an index with a chance in proportion to its weight; a weight of 0 is never picked.
    /// </summary>
    public static int DiceForWeight(float[] weights)
    {
        float sum = 0f;
        for (int i = 0; i < weights.Length; i++)
        {
            sum += weights[i];
        }

        float dice = Random.Range(0f, sum);
        int lastWeighted = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] <= 0f)
            {
                continue;
            }
            lastWeighted = i;
            if (dice < weights[i])
            {
                return i;
            }
            dice -= weights[i];
        }
        // Random.Range includes the sum itself, which lies just past the last weight.
        return lastWeighted;
    }

    /// <summary>
    /// Adds every cell of size fieldSize that the line crosses, each one a side step from the one
    /// before (no diagonal steps). Coordinates are relative to the grid's bottom-left corner. The
    /// walk runs left to right, so a line drawn right to left comes out from end to start: then it
    /// returns true and the caller reverses the list.
    /// </summary>
    public static bool GetAllPointsOnFloorInALine(float startX, float startY, float endX, float endY, List<Point2> points, float fieldSize)
    {
        bool reversed = startX > endX;
        if (reversed)
        {
            float t = startX; startX = endX; endX = t;
            t = startY; startY = endY; endY = t;
        }

        float x = startX / fieldSize;
        float y = startY / fieldSize;
        float dx = endX / fieldSize - x;
        float dy = endY / fieldSize - y;
        int cellX = Mathf.FloorToInt(x);
        int cellZ = Mathf.FloorToInt(y);
        int stepsX = Mathf.FloorToInt(endX / fieldSize) - cellX;
        int stepsZ = Mathf.FloorToInt(endY / fieldSize) - cellZ;
        int stepZ = stepsZ < 0 ? -1 : 1;
        stepsZ *= stepZ;

        // The share of the line walked when it crosses the next column or row border.
        float nextX = dx > 0f ? (cellX + 1 - x) / dx : Mathf.Infinity;
        float nextZ = dy > 0f ? (cellZ + 1 - y) / dy : dy < 0f ? (cellZ - y) / dy : Mathf.Infinity;

        points.Add(new Point2(cellX, cellZ));
        while (stepsX > 0 || stepsZ > 0)
        {
            if (stepsX > 0 && (stepsZ == 0 || nextX <= nextZ))
            {
                cellX++;
                stepsX--;
                nextX += 1f / dx;
            }
            else
            {
                cellZ += stepZ;
                stepsZ--;
                nextZ += 1f / Mathf.Abs(dy);
            }
            points.Add(new Point2(cellX, cellZ));
        }
        return reversed;
    }

    /// <summary>
    /// Bresenham's line between two cells, diagonal steps included. It walks along the longer axis
    /// from its lower end, so it returns true when the cells come out from end to start.
    /// </summary>
    public static bool GetAllPointsOnFloorInALineBraham(int x0, int y0, int x1, int y1, List<Point2> points)
    {
        bool steep = System.Math.Abs(y1 - y0) > System.Math.Abs(x1 - x0);
        int t;
        if (steep)
        {
            t = x0; x0 = y0; y0 = t;
            t = x1; x1 = y1; y1 = t;
        }
        bool reversed = x0 > x1;
        if (reversed)
        {
            t = x0; x0 = x1; x1 = t;
            t = y0; y0 = y1; y1 = t;
        }

        int dx = x1 - x0;
        int dy = System.Math.Abs(y1 - y0);
        int error = dx / 2;
        int stepY = y0 < y1 ? 1 : -1;
        int y = y0;
        for (int x = x0; x <= x1; x++)
        {
            points.Add(steep ? new Point2(y, x) : new Point2(x, y));
            error -= dy;
            if (error < 0)
            {
                y += stepY;
                error += dx;
            }
        }
        return reversed;
    }

    /// <summary>
    /// (x, y) on the plane, at depth z.
    /// </summary>
    public static Vector3 ToXYZNormal(this Vector2 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }
}
