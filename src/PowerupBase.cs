using UnityEngine;

public class PowerupBase : MonoBehaviour 
{
    public Sprite m_icon;			// Displayed in HUD & in screens when one stars to use it
    public string m_descId = string.Empty;				// Displayed in Shop Menu
    
    /// <summary>
    /// Registers on Awake and unregisters on destroy; overrides must call the base methods.
    /// </summary>
    public virtual void Awake()
    {
        LevelPowerupsManager.Singleton.AddActivePowerup(this);
    }

    public virtual void OnDestroy()
    {
        // Unity's bool conversion is false for a destroyed manager, for example during teardown.
        if (LevelPowerupsManager.Singleton)
        {
            LevelPowerupsManager.Singleton.RemoveActivePowerup(this);
        }
    }

    public virtual string GetLocalizedDescription()
    {
        return LocalizationSystem.m_Singleton.GetLocalizedString(m_descId);
    }

    public Sprite GetIcon()
    {
        return m_icon;
    }

    public virtual bool DoesMakeSenseToUseNow()
    {
        // By default a powerup may be used at any time.
        return true;
    }
}
