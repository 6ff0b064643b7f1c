using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Powerups of the level being played: the ones now at work on the board and how many were used
/// this level, which sets the crystal reward of the next use. On the level that introduces
/// powerups the first ones are free.
/// </summary>
public class LevelPowerupsManager : MonoBehaviour
{
    public static LevelPowerupsManager Singleton { get; private set; }

    /// <summary>
    /// Free uses on the level whose powerups tutorial shows.
    /// </summary>
    public int m_freePowerupsOnTutorialLevel = 1;

    private List<PowerupBase> m_activePowerups = new List<PowerupBase>(2);
    private int m_numPowerupsUsed = 0;

    public int NumPowerupsUsed { get { return m_numPowerupsUsed; } }

    public bool ShouldPowerupBeFree
    {
        get
        {
            if (m_numPowerupsUsed >= m_freePowerupsOnTutorialLevel)
                return false;

            // A finished tutorial turns its object off, so inactive children are searched too.
            TutorialPowerups tutorial = TutorialManager.Singleton.GetComponentInChildren<TutorialPowerups>(true);
            return tutorial.ShouldShow();
        }
    }

    void Awake()
    {
        Singleton = this;
    }

    void OnDestroy()
    {
        Singleton = null;
    }

    public void AddActivePowerup(PowerupBase powerup)
    {
        m_activePowerups.Add(powerup);
    }

    public void RemoveActivePowerup(PowerupBase powerup)
    {
        m_activePowerups.Remove(powerup);
    }

    public void OnPowerupUsed()
    {
        m_numPowerupsUsed++;
    }
}
