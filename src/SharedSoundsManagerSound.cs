using UnityEngine;

/// <summary>
/// One of SharedSoundsManager's sounds, on a child object of it. It keeps quiet while the sound
/// effects are switched off.
/// </summary>
public class SharedSoundsManagerSound : MonoBehaviour
{
    public SharedSoundsManager.ESounds sound;
    public bool playMaxOncePerFrame;
    [SerializeField]
    AudioSource m_audioSource;

    /// <summary>
    /// A time-scale dependant sound belongs to the game's action, so it stays quiet while the game
    /// is paused. The priority is the source's: lower plays before higher.
    /// </summary>
    public void Play(int priority, bool timeScaleDependant)
    {
        if (!GameSoundManager.Singleton.IsSoundOn())
        {
            return;
        }
        if (timeScaleDependant && Time.timeScale == 0f)
        {
            return;
        }

        m_audioSource.priority = priority;
        m_audioSource.Play();
    }
}
