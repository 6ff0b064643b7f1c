using UnityEngine;

/// <summary>
/// Plays the music across scenes. The player's on/off is kept in the save for the device; the
/// game can also silence it for a while (SetMuiscVolumeOnOff) without touching that choice.
/// </summary>
public class GameMusicManager : MonoBehaviour
{
    const string c_musicOnSaveId = "music_on";

    [SerializeField]
    AudioSource m_musicSource;
    bool m_musicOn;
    bool m_volumeOn = true;

    private static GameMusicManager m_singleton = null;

    public static GameMusicManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("GameMusicManager"));
                m_singleton = inst.GetComponent<GameMusicManager>();
            }
            return m_singleton;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_musicOn = GameSaveManager.Singleton.GetIntNoProf(c_musicOnSaveId, 1) != 0;
        m_musicSource.loop = true;
        RefreshMute();
        m_musicSource.Play();
    }

    public bool IsMusicOn()
    {
        return m_musicOn;
    }

    public void SetMusicOnOffAndSave(bool on)
    {
        m_musicOn = on;
        GameSaveManager.Singleton.SetIntNoProf(c_musicOnSaveId, on ? 1 : 0);
        GameSaveManager.Singleton.Resave();
        RefreshMute();
    }

    public void SetMuiscVolumeOnOff(bool on)
    {
        m_volumeOn = on;
        RefreshMute();
    }

    void RefreshMute()
    {
        m_musicSource.mute = !(m_musicOn && m_volumeOn);
    }
}
