/*
 * Spawns one map button after a frame delay. Initialize sets the delay and picks the level index
 * at random from m_levelRange; Update then counts down and instantiates m_btnPrefab in this
 * spawner's place with that index. GetScrollRectPos gives the normalized scroll position that
 * brings this spawner into view.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreePlayMapBtnSpawner : MonoBehaviour {
    public FreePlayMapBtnBase m_btnPrefab;
    int m_levelIdx;
    int m_framesTillSpawn = 10000;

    public int LevelIdx
    {
        get { return m_levelIdx; }
    }

    public Point2 m_levelRange = new Point2(0, 0);

    public void SetLevelIdx(int levelIdx)
    {
        m_levelIdx = levelIdx;
    }

    public void Initialize(int spawnBtnInNumFrames)
    {
        m_framesTillSpawn = spawnBtnInNumFrames;
        // Random.Range with ints excludes its upper bound, so adding 1 makes z inclusive.
        SetLevelIdx(Random.Range(m_levelRange.x, m_levelRange.z + 1));
    }

    void Update()
    {
        // With a delay of 1, the counter reaches 0 on the first Update and -1 on the second, when
        // the button spawns; disabling the component then stops Update.
        m_framesTillSpawn--;
        if (m_framesTillSpawn < 0)
        {
            enabled = false;

            FreePlayMapBtnBase btn = Instantiate(m_btnPrefab, transform.position, transform.rotation);
            btn.transform.SetParent(transform.parent);
            // The new button's Start has not run yet, so it reads this index when it looks up its
            // level.
            btn.SetLevelIdx(m_levelIdx);
            return;
        }
    }

    public float GetScrollRectPos(ScrollRect rect)
    {
        RectTransform scrollContent = (RectTransform)transform.parent;
        float scrollContentHeight = scrollContent.sizeDelta.y;

        RectTransform scrollRectContent = (RectTransform)rect.transform.parent;
        float scrollRectContentHeight = scrollRectContent.sizeDelta.y;

        // Example: content height 3000, view height 1000 and local y 1500 give (1500 - 500) / 2000
        // = 0.5. Results outside 0..1 are clamped.
        float res = (transform.localPosition.y - scrollRectContentHeight * 0.5f) / (scrollContentHeight - scrollRectContentHeight);
        if (res < 0)
        {
            return 0;
        }

        if (res > 1)
        {
            return 1;
        }

        return res;
    }
}
