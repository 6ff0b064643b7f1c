/*
 * Rebuilds the 7x7 board background: it removes the existing child squares, then creates one grid
 * prefab per cell at that cell's board position and shades it as shadow, dark or light.
 */
using UnityEngine;

public class BoardVisualization : MonoBehaviour
{
    public GameObject m_gridPrefab;

    private GridBackgroundObject[,] backgrounds = new GridBackgroundObject[7, 7];

    public void CreateBoardBackground()
    {
        //clear old squares
        foreach (Transform oldGridSquare in GetComponentsInChildren<Transform>())
        {
            // The list includes this object's own transform, which must be skipped so that the
            // board holder itself is not destroyed.
            if (oldGridSquare != transform)
            {
                Destroy(oldGridSquare.gameObject);
            }
        }

        for (int x = 0; x < 7; ++x)
        {
            for (int y = 0; y < 7; ++y)
            {
                Vector3 boardCellPos = GameBoardMath.Singleton.GetPointPos(x, y);

                GameObject newBGObj = (GameObject)(Instantiate(m_gridPrefab, boardCellPos, Quaternion.identity));
                newBGObj.transform.SetParent(transform);
                // Each prefab must carry a GridBackgroundObject, because the shading calls below
                // use it directly.
                backgrounds[x, y] = newBGObj.GetComponent<GridBackgroundObject>();

                // This reads the ball at every cell, so the board must hold a ball in every cell
                // before this runs.
                if( !GameBoard.Singleton.m_orderedBalls[x, y].showGridBellow ) // this is for seamiliss transition between EnemyBricks and UniversalBricks
                {
                    backgrounds[x, y].ChangeToShadow();
                }
                else if( (x+y)%2 == 0 )
                {
                    // Checkerboard shading: (0,0) and (1,1) get the dark shade, and (1,0) gets the
                    // light one.
                    backgrounds[x, y].ChangeToDark();
                }
                else
                {
                    backgrounds[x, y].ChangeToLight();
                }
            }
        }
    }
}
