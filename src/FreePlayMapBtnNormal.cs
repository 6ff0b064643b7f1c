/*
 * A normal level button that adds a star row, the level number and hard-level markers to the base
 * button, and opens FreePlayNormalLevelWindow for its level when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreePlayMapBtnNormal : FreePlayMapBtnBase
{
    public Transform[] m_lockedStars;
    public Transform[] m_unlockedStars;
    public Text[] m_levelNumTexts;

    public Transform[] m_hideOnHardLevels;
    public Transform[] m_showOnHardLevels;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        // base.Start must run first because it loads m_lvl; it also draws the visuals through the
        // overridden Set...Vis methods below.
        base.Start();

        bool isHardLevel = m_lvl.IsHardLevel;
        if (isHardLevel)
        {
            // Hide-list objects are only ever turned off here, while show-list objects follow the
            // hard flag both ways.
            for (int i = 0; i < m_hideOnHardLevels.Length; ++i)
            {
                m_hideOnHardLevels[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < m_showOnHardLevels.Length; ++i)
        {
            m_showOnHardLevels[i].gameObject.SetActive(isHardLevel);
        }
    }

    protected override void SetUnlockedVis()
    {
        // Example: 2 achieved stars over 3 slots marks slots 0 and 1 and leaves slot 2 locked.
        // m_unlockedStars must be at least as long as m_lockedStars.
        int achievedStars = m_lvl.AchievedStars;
        for (int i = 0; i < m_lockedStars.Length; ++i)
        {
            bool starIsMarked = i < achievedStars;
            m_lockedStars[i].gameObject.SetActive(!starIsMarked);
            m_unlockedStars[i].gameObject.SetActive(starIsMarked);
        }

        SetLevelNumTexts();
        base.SetUnlockedVis();
    }

    protected override void SetLockedVis()
    {
        SetLevelNumTexts();
        base.SetLockedVis();
    }

    private void SetLevelNumTexts()
    {
        // Shows the level number from CampaignManager's mapping rather than the raw index.
        int realLvlNumb = CampaignManager.Singleton.GetRealLevelNumberForLvlIdx(m_levelIdx);

        for (int i = 0; i < m_levelNumTexts.Length; ++i)
        {
            m_levelNumTexts[i].text = realLvlNumb.ToString();
        }
    }

    public override void OnClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();

        FreePlayNormalLevelWindow.Singleton.ShowForLevel(m_levelIdx);
    }
}
