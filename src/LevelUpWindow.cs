/*
 * Level-up popup. OpenWindow reads the current level and the gem award per level, collects what
 * that level unlocks, and shows the level number, a new-floor badge, an award badge and the gem
 * amount. It then starts the animator and plays the level-up sound. Closing, directly or through
 * the claim button, grants the gems, plays the earn visual from the award image, sets the end
 * animation, checks the tutorial and scrolls the tower to the rocket.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpWindow : UIWindow
{
    //templates
    [SerializeField] private Text m_levelAchievedText;
    [SerializeField] private GameObject m_sectionContainer;
    [SerializeField] private GameObject m_unlockSectionPrefab;
    [SerializeField] private Text m_awardText;
    [SerializeField] private Image m_awardImage;
    [SerializeField] private Image m_newFloorImage;

    private int m_awardGems;

    private RabbitTypes[] m_unlockedRabbitTypes;
    private FloorTypes[] m_unlockedFloorTypes;
    private int m_residentialFloorsUnlockedNum;
    private ResourceManager.ResourcesTypes[] m_unlockedResources;

    private Animator m_animator;

    int m_level;

    const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Awards;

    public void OpenWindow()
    {
        base.OpenWindow();
        
        // The level is read once here, and the unlock lookups in InitUnlockedData use it.
        m_level = XPLevelManager.Singleton.GetCurrentLevel();
        m_awardGems = XPLevelManager.Singleton.DiamondsPerLevel;
        m_levelAchievedText.text = m_level.ToString();

        InitUnlockedData();
        DisplayDetails();

        m_animator = gameObject.GetComponent<Animator>();
        // Setting animate on and endAnimate off lets a reopened window replay from the start.
        m_animator.SetBool("animate", true);
        m_animator.SetBool("endAnimate", false);

        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitLevelUp);
    }

    void InitUnlockedData()
    {
        m_unlockedRabbitTypes = XPLevelManager.Singleton.RabbitsUnlockedOnLevel(m_level);
        m_unlockedFloorTypes = XPLevelManager.Singleton.FloorsUnlockedOnLevel(m_level);
        m_unlockedResources = XPLevelManager.Singleton.ResourcesUnlockedOnLevel(m_level);
        m_residentialFloorsUnlockedNum = XPLevelManager.Singleton.ResidentialFloorsUnlockedOnLevel(m_level);
    }

    void DisplayDetails()
    {
        string sectionName = string.Empty;
        
        //Floors
        if (m_unlockedFloorTypes.Length > 0)
        {
            // The floor badge shows whenever this level unlocks at least one floor type.
            m_newFloorImage.gameObject.SetActive(true);
        }
        else
        {
            m_newFloorImage.gameObject.SetActive(false);
        }

        //Award
        if (XPLevelManager.Singleton.GetCurrentLevel() < 8)
        {
            sectionName += LocalizationSystem.m_Singleton.GetLocalizedString("NextRocketPartUnlocked");
            // The award image is shown only while the current level is below 8.
            m_awardImage.gameObject.SetActive(true);
        }
        else
        {
            m_awardImage.gameObject.SetActive(false);
        }

        m_awardText.text = m_awardGems.ToString();
    }

    public override void OnCloseClicked()
    {
        // The gems are added before the visual starts, so the balance is updated even while the
        // animation is still playing.
        ResourceManager.Singleton.AddResource(m_awardGems, ResourceManager.ResourcesTypes.Gems, ResourceSourceCategory.Awards, "CompLvlUp");
        ResourceManagerVisual.Singleton.VisualizeEarn(m_awardImage.gameObject,
            ResourceManagerVisual.Singleton.GetTargetCollectPosition(ResourceManager.ResourcesTypes.Gems),
            ResourceManager.ResourcesTypes.Gems,
            m_awardGems, false);

        m_animator.SetBool("endAnimate", true);

        MomTutorialManager.Singleton.StartTutorialIfNeeded();
        TowerSlider.Singleton.ScrollToDestination(100.0f, TowerSlider.SliderPlace.Rocket);

        base.OnCloseClicked();
    }

    /// <summary>
    /// Claim takes the same path as close, so the gems are granted either way.
    /// </summary>
    public void OnClaimButtonClicked()
    {
        OnCloseClicked();
    }

    public void EndAnimate()
    {
        // Clears animate, so the intro doesn't play again while the window stays open.
        m_animator.SetBool("animate", false);
    }
}
