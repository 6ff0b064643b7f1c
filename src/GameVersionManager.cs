using UnityEngine;

/// <summary>
/// Which build this is: its version number, its kind and the debug options its data turns on
/// (none unless listed).
/// </summary>
public class GameVersionManager : MonoBehaviour
{
    public enum EGameVersions
    {
        Release = 0,
        Development
    }

    public enum EDebugOptions
    {
        CHEATS_PANEL_ENABLED = 0,
        DEBUG_KEYS_ENABLED,
        UNLIMITED_CRYSTALS,
        UNLIMITED_POWERUPS,
        POWERUP_MENU_ALWAYS_VISIBLE,
        ADS_FROM_FIRST_LEVEL
    }

    public string m_CurrGameVersionNumber;
    [SerializeField]
    EGameVersions m_currentGameVersion;
    [SerializeField]
    EDebugOptions[] m_enabledDebugOptions;
    [SerializeField]
    string m_rateMeUrl;

    public EGameVersions CurrentGameVersion
    {
        get { return m_currentGameVersion; }
    }

    private static GameVersionManager m_singleton = null;

    public static GameVersionManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("GameVersionManager"));
                m_singleton = inst.GetComponent<GameVersionManager>();
            }
            return m_singleton;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public bool IsDebugOptionEnabled(EDebugOptions option)
    {
        return System.Array.IndexOf(m_enabledDebugOptions, option) >= 0;
    }

    /// <summary>
    /// Opens the game's page in the store, where the player rates it.
    /// </summary>
    public void OpenRateMeWindow()
    {
        Application.OpenURL(m_rateMeUrl);
    }
}
