using System;

/// <summary>
/// A cell of a board grid: column x and row z.
/// </summary>
[Serializable]
public struct Point2
{
    public int x;
    public int z;

    public Point2(int x, int z)
    {
        this.x = x;
        this.z = z;
    }

    public bool IsEqual(Point2 other)
    {
        return x == other.x && z == other.z;
    }
}
