/// <summary>
/// Parses a board text resource into one BrickDef for each of the 49 cells and answers per-cell
/// lookups for GameBoard.Initialize. The constructor reads seven lines, from the top row (y 6) down
/// to y 0, and splits each line by commas. In each cell, the first character picks the type and
/// frozen flag through GetBallTypeFromFile, and a digit in the second character becomes extraData.
/// Cells without a fixed type report Count, which GameBoard treats as a random ball.
/// </summary>
[System.Serializable]
public class GameBoardConfig {
    [System.Serializable]
    public class BrickDef {
        public int posX;
        public int posY;
        public GameBall.Tpe brickTpe = GameBall.Tpe.Blue;
        public int extraData;
        public bool isFrozen;
    }

    /// <summary>
    /// Holds 49 entries after the resource constructor and stays empty with the parameterless one,
    /// in which case every lookup returns Count.
    /// </summary>
    private System.Collections.Generic.List<BrickDef> bricks = new System.Collections.Generic.List<BrickDef>(15);
    public GameBoardConfig() {

    }

    public GameBoardConfig(string resourceName) {
        // A missing resource leaves textAsset null, so reading text throws NullReferenceException;
        // a file with fewer than seven lines throws IndexOutOfRangeException.
        UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load(resourceName);
        string[] lines = textAsset.text.Split('\n');
        int numFileLine = 0;
        // y counts down so that the first line of the file is the top row of the board.
        for (int y = 6; y >= 0; y--) {
            string[] splittedLine = lines[numFileLine].Split(',');
            for (int x = 0; x < 7; x++) {
                bool isFrozen = false;
                GameBall.Tpe tpe = GameBall.Tpe.Count;
                char extraDataChar = ' ';
                char extraDataChar2 = ' ';
                // Cells after the last comma on a line, and empty or one-character cells, stay
                // Count, which means random.
                if (x < splittedLine.Length && splittedLine[x].Length > 1) {
                    tpe = GetBallTypeFromFile(splittedLine[x][0], out isFrozen);
                    extraDataChar = splittedLine[x][1];
                    if (splittedLine[x].Length > 2) {
                        extraDataChar2 = splittedLine[x][2];
                    } else {
                        extraDataChar2 = ' ';
                    }
                }
                BrickDef brickDef = new BrickDef();
                brickDef.posX = x;
                brickDef.posY = y;
                brickDef.brickTpe = tpe;
                brickDef.isFrozen = isFrozen;
                // A single character is parsed; a non-digit fails TryParse and leaves 0. "d3"
                // gives a destroyable brick with 3, "r5" gives red with 5, and "r " gives red with
                // 0.
                int.TryParse(extraDataChar.ToString(), out brickDef.extraData);
                bricks.Add(brickDef);
            }
            numFileLine++;
        }
    }

    /// <summary>
    /// Lowercase colour letters give plain balls and their uppercase forms give frozen ones; any
    /// unknown character returns Count without freezing, so the cell becomes random.
    /// </summary>
    private GameBall.Tpe GetBallTypeFromFile(char c, out bool isFrozen) {
        isFrozen = false;
        if (c == 'p') {
            return GameBall.Tpe.PermanentBrick;
        }
        if (c == 'd') {
            return GameBall.Tpe.DestroyableBrick;
        }
        if (c == 'D') {
            return GameBall.Tpe.DestroyableBrickFreezing;
        }
        if (c == 'N') {
            isFrozen = true;
            return GameBall.Tpe.Count; //Count actually means random, LOL
        }

        if (c == 'M') {
            isFrozen = true;
            return GameBall.Tpe.Universal; 
        }
        if (c == 'm') {
            return GameBall.Tpe.Universal;
        }
        if (c == 'r') {
            return GameBall.Tpe.Red;
        }
        if (c == 'R') {
            isFrozen = true;
            return GameBall.Tpe.Red; 
        }
        if (c == 'g') {
            return GameBall.Tpe.Green;
        }
        if (c == 'G') {
            isFrozen = true;
            return GameBall.Tpe.Green;
        }
        if (c == 'b') {
            return GameBall.Tpe.Blue;
        }
        if (c == 'B') {
            isFrozen = true;
            return GameBall.Tpe.Blue;
        }
        if (c == 'y') {
            return GameBall.Tpe.Yellow;
        }
        if (c == 'Y') {
            isFrozen = true;
            return GameBall.Tpe.Yellow;
        }
        if (c == 'v') {
            return GameBall.Tpe.Violet;
        }
        if (c == 'V') {
            isFrozen = true;
            return GameBall.Tpe.Violet;
        }
        if (c == 'u') {
            return GameBall.Tpe.UniversalPermanent;
        }
        if (c == 'h') {
            return GameBall.Tpe.RedPermanent;
        }
        if (c == 'i') {
            return GameBall.Tpe.GreenPermanent;
        }
        if (c == 'j') {
            return GameBall.Tpe.BluePermanent;
        }
        if (c == 'k') {
            return GameBall.Tpe.YellowPermanent;
        }
        if (c == 'l') {
            return GameBall.Tpe.VioletPermanent;
        }
        if (c == '^') {
            return GameBall.Tpe.TopUni;
        }
        if (c == '_') {
            return GameBall.Tpe.BotUni;
        }
        if (c == '>') {
            return GameBall.Tpe.RightUni;
        }
        if (c == '<') {
            return GameBall.Tpe.LeftUni;
        }
        if (c == '!') {
            return GameBall.Tpe.UniversalGrowingBrick;
        }
        if (c == '.') {
            return GameBall.Tpe.UniversalDecreasingBrick;
        }
        if (c == 'T') {
            return GameBall.Tpe.Tunnel;
        }
        if (c == ']') {
            return GameBall.Tpe.WanderingLeft;
        }
        return GameBall.Tpe.Count;
    }

    /// <summary>
    /// Linear search that returns the first entry at the position; when none matches it returns
    /// Count and leaves both ref arguments as the caller set them.
    /// </summary>
    public GameBall.Tpe GetBallTypeAtPos(int x, int y, ref int extraData, ref bool isFrozen) {
        for (int i = 0; i < bricks.Count; i++) {
            if (bricks[i].posX == x && bricks[i].posY == y) {
                extraData = bricks[i].extraData;                
                isFrozen = bricks[i].isFrozen;
                return bricks[i].brickTpe;
            }
        }
        return GameBall.Tpe.Count;
    }
}
