using UnityEngine;

/// <summary>
/// The sound effects switch, kept in the save for the device, and the source that plays one-off
/// 2D sounds. Every sound effect of the game keeps quiet while it is off.
/// </summary>
public class GameSoundManager : MonoBehaviour
{
    const string c_soundsOnSaveId = "sounds_on";

    [SerializeField]
    AudioSource m_audioSource;
    bool m_soundsOn;

    private static GameSoundManager m_singleton = null;

    public static GameSoundManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("GameSoundManager"));
                m_singleton = inst.GetComponent<GameSoundManager>();
            }
            return m_singleton;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_soundsOn = GameSaveManager.Singleton.GetIntNoProf(c_soundsOnSaveId, 1) != 0;
    }

    public bool IsSoundOn()
    {
        return m_soundsOn;
    }

    public void SetSoundsOnOffAndSave(bool on)
    {
        m_soundsOn = on;
        GameSaveManager.Singleton.SetIntNoProf(c_soundsOnSaveId, on ? 1 : 0);
        GameSaveManager.Singleton.Resave();
    }

    public void PlaySound2DOnce(AudioClip clip)
    {
        if (m_soundsOn)
        {
            m_audioSource.PlayOneShot(clip);
        }
    }
}
