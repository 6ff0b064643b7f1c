using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// State handed from scene to scene: which level or contest the board scene plays next, and
/// flags of this session. It survives scene loads.
/// </summary>
public class InformationExchanger : MonoBehaviour
{
    public enum ContestTypes
    {
        /// <summary>
        /// No level was chosen yet, as when the board scene is loaded on its own.
        /// </summary>
        None = -1,
        FreePlay = 0,
        FreePlayVerticals,
        Contest,
        TutorialContest,
        Tutorial,
        MarathonChallenge,
        Fake
    }

    const string c_gameSceneName = "GameScene";
    const string c_menuSceneName = "MenuScene";

    public ContestTypes m_nextContestTpe = ContestTypes.None;
    public int m_nextContestOrLevelId;
    public int m_nextContestDifficulty;
    /// <summary>
    /// Seeds the board's RandomKeeper, so a contest deals the same boards to every player.
    /// </summary>
    public int m_nextContestSeed;
    /// <summary>
    /// The scene the level was started from, where its end goes back to.
    /// </summary>
    public string m_levelStartedFromScene = string.Empty;
    public bool m_canShowAdsOnWP8Now = true;
    public bool m_FirstTimeInMainBuildingThisSession = true;

    public bool IsApplicationQuiting { get; private set; }

    private static InformationExchanger m_singleton = null;

    public static InformationExchanger Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("InformationExchanger"));
                m_singleton = inst.GetComponent<InformationExchanger>();
            }
            return m_singleton;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnApplicationQuit()
    {
        IsApplicationQuiting = true;
    }

    public void LoadGameScene(int seed, ContestTypes contestType, int levelOrContestId, int difficulty)
    {
        m_nextContestSeed = seed;
        m_levelStartedFromScene = SceneManager.GetActiveScene().name;
        // A new player's first level on the free-play map is the tutorial level: the tutorial
        // board and its screens. A tower minigame floor's play is the level it chose.
        if (contestType == ContestTypes.FreePlay && m_levelStartedFromScene == c_menuSceneName && !TutorialManager.WasTutorialEverShown())
            contestType = ContestTypes.Tutorial;
        m_nextContestTpe = contestType;
        m_nextContestOrLevelId = levelOrContestId;
        m_nextContestDifficulty = difficulty;

        LoadNextSceneWithLoading(c_gameSceneName);
    }

    /// <summary>
    /// The next scene starts unpaused: the pause menu leaves a level without resuming.
    /// </summary>
    public void LoadNextSceneWithLoading(string sceneName)
    {
        TimeManagerTD.Singleton.ResumeGame();
        SceneManager.LoadScene(sceneName);
    }
}
