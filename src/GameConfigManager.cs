using UnityEngine;

/// <summary>
/// Holds the game's tuning values. It creates itself from the "GameConfigManager" prefab in
/// Resources on first use and lives across scenes.
/// </summary>
public class GameConfigManager : MonoBehaviour
{
    private static GameConfigManager m_singleton = null;

    public GameConfigData m_configData = new GameConfigData();

    public static GameConfigManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("GameConfigManager"));
                m_singleton = go.GetComponent<GameConfigManager>();
                DontDestroyOnLoad(go);
            }
            return m_singleton;
        }
    }

    public GameConfigData ConfigData
    {
        get { return m_configData; }
    }
}
