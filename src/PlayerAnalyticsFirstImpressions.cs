/*
 * Analytics instrument that sends first-time events once per save, using save flags set through
 * SetEventAsReportedIfNeeded. The sync scene start, the sync scene end and the first menu start
 * each have their own flag. Assistant selection start and end are logged on every call, and the
 * other overrides do nothing.
 */
using UnityEngine;

public class PlayerAnalyticsFirstImpressions : PlayerAnalyticsInstrument
{
    public override void OnTutorialStarted()
    {
    }

    public override void OnTutorialEnded()
    {
    }

    public override void OnSyncSceneStarted()
    {
        // Only the first call per save passes this check and logs the event with the current game
        // version.
        if (SetEventAsReportedIfNeeded("anal_sync_start"))
        {
            AnalyticsManager.m_Singleton.LogEvent("First sync start", new AnalyticsManager_event("GameVersion", GameVersionManager.Singleton.m_CurrGameVersionNumber));
        }
    }

    public override void OnSyncSceneEnded()
    {
        if (SetEventAsReportedIfNeeded("anal_sync_end"))
        {
            AnalyticsManager.m_Singleton.LogEvent("First sync scene end", new AnalyticsManager_event("GameVersion", GameVersionManager.Singleton.m_CurrGameVersionNumber));
        }
    }

    public override void OnMenuSceneStarted()
    {
        // One flag covers the whole group: user validity, install version and first tower scene
        // start are logged together on the first menu start only.
        if (SetEventAsReportedIfNeeded("anal_first_events"))
        {
            if (AnalyticsManager.m_Singleton.IsVerifiedUser)
            {
                AnalyticsManager.m_Singleton.LogEvent("ValidUser");
            }
            else
            {
                AnalyticsManager.m_Singleton.LogEvent("NotValidUser");
            }

            AnalyticsManager.m_Singleton.LogEvent("InstallBuildVersion", new AnalyticsManager_event("version", GameVersionManager.Singleton.m_CurrGameVersionNumber));
            AnalyticsManager.m_Singleton.LogEvent("TowerSceneFirstStart");
        }
    }

    public override void OnChooseAsistantStarted()
    {
        // No once-only flag, so this is logged on every call.
        AnalyticsManager.m_Singleton.LogEvent("ChooseAssistantStart");
    }

    public override void OnChooseAsistantEnded(RabbitAssistant.AssistantType rabAssistType)
    {
        // The assistant type is sent as its integer enum value.
        AnalyticsManager.m_Singleton.LogEvent("ChooseAssistantEnd", new AnalyticsManager_event("assistantIdx", (int)rabAssistType));
    }

    public override void OnFreePlayStarted()
    {
    }

    public override void OnBarrierUnlocked(int levelId)
    {
    }

    public override void OnCompanionUnlocked(CompanionBase.Tpe tpe)
    {
    }

    public override void OnPowerupUsed(int powerupId)
    {
    }

    public override void OnExtraMovesOnLevelEndUsed()
    {
    }

    /// <summary>
    /// Linear scan that returns true on the first equal element and false for an empty array.
    /// </summary>
    bool Contains(int[] lookWhere, int what)
    {
        for (int i = 0; i < lookWhere.Length; ++i)
        { 
            if (lookWhere[i] == what)
            {
                return true;
            }
        }

        return false;
    }
}
