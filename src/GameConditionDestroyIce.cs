/// <summary>
/// The goal of a board that starts with frozen balls: the level is won once no ice is left.
/// </summary>
public class GameConditionDestroyIce : GameConditionBase
{
    public override EConditionTpe Tpe
    {
        get { return EConditionTpe.DestroyIce; }
    }

    /// <summary>
    /// Asked once the board is laid out.
    /// </summary>
    public static bool CanApplyForThisPuzzle()
    {
        return CountIce() > 0;
    }

    public override bool IsMet()
    {
        return CountIce() == 0;
    }

    private static int CountIce()
    {
        int ice = 0;
        GameBall[,] balls = GameBoard.Singleton.OrderedBalls;
        for (int x = 0; x < GameBoardMath.c_boardWidth; x++)
        {
            for (int z = 0; z < GameBoardMath.c_boardHeight; z++)
            {
                if (balls[x, z] != null && balls[x, z].IsFrozen())
                    ice++;
            }
        }
        return ice;
    }
}
