/*
 * Prepares the free-play map when it loads. In Awake it gives every child FreePlayMapBtnSpawner a
 * frame delay, so buttons near the last played level appear first and the rest follow one per
 * frame. One frame after Start it scrolls the ScrollRect vertically to the spawner whose level
 * matches the last played level. Both steps read the same saved index from
 * FreePlayNormalLevelWindow, and the centering relies on Initialize having already given each
 * spawner its LevelIdx.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreePlayMap : MonoBehaviour
{
    public ScrollRect m_rect;

    private void Awake()
    {
        InitializeSpawners();
    }

    private void Start()
    {
        StartCoroutine(CenterOnLastPlayedLevel());
    }

    IEnumerator CenterOnLastPlayedLevel()
    {
        yield return null;//wait till all visible buttons are initialized

        int lastPlayedLvl = FreePlayNormalLevelWindow.GetLastPlayedMapLvlIdx();
        FreePlayMapBtnSpawner[] levelBtns = GetComponentsInChildren<FreePlayMapBtnSpawner>();

        // Falls back to the first spawner found when no spawner's LevelIdx equals the saved index.
        FreePlayMapBtnSpawner centerOn = levelBtns[0];

        for (int i = 0; i < levelBtns.Length; ++i)
        {
            if (levelBtns[i].LevelIdx == lastPlayedLvl)
            {
                centerOn = levelBtns[i];
                break;
            }
        }

        // Only the vertical position changes; the horizontal one is kept as it was.
        m_rect.normalizedPosition = new Vector2(m_rect.normalizedPosition.x, centerOn.GetScrollRectPos(m_rect));
    }

    private void InitializeSpawners()
    {
        int lastPlayedLvl = FreePlayNormalLevelWindow.GetLastPlayedMapLvlIdx();

        FreePlayMapBtnSpawner[] spawners = GetComponentsInChildren<FreePlayMapBtnSpawner>();

        List<FreePlayMapBtnSpawner> spawToProcess = new List<FreePlayMapBtnSpawner>(spawners.Length);
        spawToProcess.AddRange(spawners);
        // The spawners are handled in reversed order, so the index window below counts positions
        // from the end of the child list.
        spawToProcess.Reverse();

        int framesPassed = 0;

        // Example: last played 3 with 20 spawners gives positions 0..8 after clamping, which get
        // delays 1..9; the other 11 get 10..20 in the second loop. If the start lies past the end,
        // the first loop does nothing and every spawner is handled by the second loop.
        int startSpawnersFromNum = lastPlayedLvl - 10;
        int endSpawnersNum = lastPlayedLvl + 5;

        if (startSpawnersFromNum < 0)
        {
            startSpawnersFromNum = 0;
        }

        if (endSpawnersNum >= spawners.Length)
        {
            endSpawnersNum = spawners.Length - 1;
        }

        for (int i = startSpawnersFromNum; i <= endSpawnersNum; ++i)
        {
            framesPassed++;

            spawToProcess[i].Initialize(framesPassed);
        }

        // The rest spawn after them, one a frame.
        for (int i = 0; i < spawToProcess.Count; ++i)
        {
            if (i >= startSpawnersFromNum && i <= endSpawnersNum)
            {
                continue;
            }
            framesPassed++;

            spawToProcess[i].Initialize(framesPassed);
        }
    }
}
