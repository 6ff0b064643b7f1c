/*
 * Builds a static picture of a campaign level's starting board by instantiating one prefab per
 * cell of the level's board config. InitializeForLevel first destroys balls from any earlier call,
 * then walks every column and row. It creates a fixed ball for defined cells and a random colored
 * one where the config returns GameBall.Tpe.Count. CreateBall matches the prefab by its type,
 * parents it here, positions it on a grid from the bottom-left marker and records it in
 * m_createdBalls for later cleanup.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardSnapshot : MonoBehaviour {

    public Transform m_boardBottomLeftPos;

    public BoardSnapshotBall[] m_ballPrefabs;

    public float m_ballsDistY = 100.0f; 
    public float m_ballsDistX = 100.0f; 

    private List<BoardSnapshotBall> m_createdBalls = new List<BoardSnapshotBall>(7*7);

    public void InitializeForLevel(CampaignLvl lvl)
    {
        DestroyCreatedBalls();
        GameBoardConfig config = GameBoard.GetBoardConfig(lvl.BoardResourceName);

        for(int x = 0; x < GameBoardMath.c_boardWidth; ++x){
            for(int y = 0; y < GameBoardMath.c_boardHeight; ++y){
                
                int ballData = 0;
                bool frozen = false;
                
                GameBall.Tpe tpe = config.GetBallTypeAtPos(x, y, ref ballData, ref frozen);

                // Count marks a cell with no fixed ball; it is filled with a random color and
                // drawn half transparent unless frozen, so it reads as filler.
                if(tpe == GameBall.Tpe.Count)
                {
                    BoardSnapshotBall ball = CreateRandomBall(x, y, lvl.NumColors, frozen);
                    if(frozen)
                        ball.DecorateAsFrozenBall();
                    else
                    {
                        ball.DecorateAsUnimportantBall();
                    }
                }
                else
                {
                    BoardSnapshotBall ball = CreateBall(tpe, ballData, x, y, frozen);
                    if(frozen)
                        ball.DecorateAsFrozenBall();
                }
            }
        }
    }

    private BoardSnapshotBall CreateRandomBall(int x, int y, int numColors, bool frozen)
    {
        // Range with int arguments excludes the maximum, so with numColors 4 the type is one of
        // the first four enum values, 0 to 3.
        GameBall.Tpe tpe = (GameBall.Tpe)UnityEngine.Random.Range(0, numColors);
        return CreateBall(tpe, 0, x, y, frozen);
    }

    private BoardSnapshotBall CreateBall(GameBall.Tpe tpe, int extraData, int x, int y, bool frozen)
    {
        // The first prefab whose m_ballTpe matches is used; with no match nothing is created and
        // null is returned.
        for(int i = 0; i < m_ballPrefabs.Length; ++i)
        {
            if(m_ballPrefabs[i].m_ballTpe == tpe)
            {
                BoardSnapshotBall newBall = GameObject.Instantiate(m_ballPrefabs[i], Vector3.zero, Quaternion.identity) as BoardSnapshotBall;
                newBall.transform.SetParent(transform);
                newBall.transform.localScale = Vector3.one;
                newBall.transform.localPosition = GetBallPosLocal(x, y);

                newBall.Initialize(extraData);

                m_createdBalls.Add(newBall);
                return newBall;
            }
        }

        return null;
    }

    private void DestroyCreatedBalls()
    {
        for(int i = 0; i < m_createdBalls.Count; ++i)
        {
            Destroy(m_createdBalls[i].gameObject);
        }
        m_createdBalls.Clear();
    }
    
    private Vector3 GetBallPosLocal(int x, int y)
    {
        // Cells are spaced evenly: with the default spacing of 100, cell (2, 3) sits 200 right of
        // and 300 above the marker, keeping its z.
        Vector3 ret = new Vector3(m_boardBottomLeftPos.localPosition.x + x * m_ballsDistX, 
                                      m_boardBottomLeftPos.localPosition.y + y * m_ballsDistY, 
                                      m_boardBottomLeftPos.localPosition.z);

        return ret;
    }
}
