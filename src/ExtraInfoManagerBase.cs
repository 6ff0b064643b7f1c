/*
 * Turns a level score into a count of minigame resources. On Awake it becomes the static Singleton
 * and loads per-difficulty step data chosen by the current level's mode config number. A score is
 * split into equal bands of the level's third star score, and each passed band is worth
 * ResourceToThresholdFactor. Reaching the top star score pays a capped total that uses the
 * last-step amount. Derived managers can override the factor and the counting methods.
 */
using UnityEngine;

public class ExtraInfoManagerBase : MonoBehaviour
{
    [System.Serializable]
    public struct ResourceData
    {
        public int resourceSteps;
        public int resourcesOnLastStep;
    }

    public ResourceManager.ResourcesTypes m_minigameResourceType;
    
    // this is for barnch extentions. Do not use directly. Use the function instead
    [HideInInspector]
    public int       m_difficulty = 0;
    [HideInInspector]
    public int       m_resourceSteps = 0;
    [HideInInspector]
    public int       m_resourcesOnLastStep = 0;

    /// <summary>
    /// Holds one entry per difficulty from 0 to 2. SetResourceSteps reads it, and any difficulty
    /// outside that range uses entry 0.
    /// </summary>
    public ResourceData[] m_difficultyData = new ResourceData[3];

    public static ExtraInfoManagerBase Singleton {get; set;}

    /// <summary>
    /// This is the multiplier from passed steps to shown resources. The base value is 1, and
    /// derived managers may override it.
    /// </summary>
    public virtual int ResourceToThresholdFactor
    {
        get
        {
            return 1;
        }
    }

    /** if you really must break the layer call this */
    public int ResourceSteps
    {
        get 
        {
            return m_resourceSteps;
        }
    }
    
    public virtual int ResourcesOnLastStep
    {
        get 
        {
            return m_resourcesOnLastStep;
        }
    }

    public virtual int ResourcesShownOnLastStep
    {
        get
        {
            return m_resourcesOnLastStep*ResourceToThresholdFactor;
        }
    }
    
    /// <summary>
    /// TDLevelManager must have its level loaded before this Awake runs, because the level's mode
    /// config number picks the difficulty row.
    /// </summary>
    public virtual void Awake()
    {
        Singleton = this;
        
        m_difficulty = TDLevelManager.m_Singleton.m_lvl.ModeConfigNumber;
        SetResourceSteps(m_difficulty);
    }

    public ResourceManager.ResourcesTypes GetResourceType ()
    {
        return m_minigameResourceType;
    }

    public virtual int HowManyThresholdsPassed(int score)
    {
        int maxStarScore = TDLevelManager.m_Singleton.m_lvl.StarScores[2];
        // Example: a top score of 3000 with 5 steps gives bands of 600, so a score of 1300 passes
        // 2 thresholds. Scores above the top keep counting past the step count, so 3600 gives 6.
        int threshold = maxStarScore / ResourceSteps;
        
        return score/threshold;
    }

    public virtual int HowManyResourcesCollected(int score)
    {
        int maxStarScore = TDLevelManager.m_Singleton.m_lvl.StarScores[2];

        // At or above the top star score the count is capped. With 5 steps, 3 on the last step and
        // factor 1, the result is (5 + 3 - 1) * 1 = 7, which matches MaxResourcesPossible.
        if( score >= maxStarScore )
        {
            return (ResourceSteps + ResourcesOnLastStep - 1)*ResourceToThresholdFactor;
        }
        
        int threshold = maxStarScore/ResourceSteps;
        
        // Below the top, each full band is worth the factor: a score of 1300 with bands of 600 and
        // factor 2 gives 2 * 2 = 4.
        return (score/threshold)*ResourceToThresholdFactor;
    }

    public virtual int MaxResourcesPossible()
    {
        return (ResourceSteps + ResourcesOnLastStep - 1)*ResourceToThresholdFactor;
    }

    public void SetResourceSteps(int difficulty)
    {
        // Values outside 0 to 2 fall back to difficulty 0, which keeps the array index in range.
        // m_difficulty itself keeps the unclamped value.
        if (difficulty > 2 || difficulty < 0)
            difficulty = 0;

        m_resourceSteps = m_difficultyData[difficulty].resourceSteps;
        m_resourcesOnLastStep = m_difficultyData[difficulty].resourcesOnLastStep;
    }

    public int GetDifficulty()
    {
        return m_difficulty;
    }
}
