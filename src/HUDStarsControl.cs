/*
 * Lights star icons as the displayed total score passes the level's star thresholds. Outside the
 * two free-play contest types, Awake deactivates the object; Start subscribes to displayed-score
 * updates from the total counter.
 */
using UnityEngine;

public class HUDStarsControl : 
    MonoBehaviour
    , ScoreAnimator.ScoreListner
{
    public Transform[] m_stars; //1,2,3
    public int AchievedStars { get; private set; }

    public static HUDStarsControl Singleton { get; private set; }

    void Awake()
    {
        Singleton = this;

        if(
            InformationExchanger.Singleton.m_nextContestTpe != InformationExchanger.ContestTypes.FreePlay 
            && InformationExchanger.Singleton.m_nextContestTpe != InformationExchanger.ContestTypes.FreePlayVerticals)
            gameObject.SetActive(false);

        for(int i=0; i<m_stars.Length; i++)
            m_stars[i].gameObject.SetActive(false);
    }

    void Start()
    {
        HUDTotalScoreCounter.Singleton.AddDisplayedScoreListner(this);
    }

    void OnDestroy()
    {
        Singleton = null;
    }

    public void OnScoreChanged(int newScore)
    {
        AchievedStars = 0;
        // Thresholds are counted from the first until one is unmet, so they are taken as
        // ascending. StarScores {100, 250, 400} with score 300 gives 2 stars. Stars that are
        // already lit are never hidden.
        for (int i=0; i<TDLevelManager.m_Singleton.m_lvl.StarScores.Length; i++)
        {
            if(TDLevelManager.m_Singleton.m_lvl.StarScores[i] <= newScore)
            {
                AchievedStars++;
                if (m_stars[i].gameObject.activeSelf == false)
                    m_stars[i].gameObject.SetActive(true);
            }
            else
                break;
        }
    }
}
