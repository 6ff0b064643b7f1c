/*
 * Base for analytics hooks. Every event method is virtual with an empty body, so a subclass
 * overrides only the events it reports. Two protected helpers give once-only reporting: one keeps
 * its flag in the game save through GameSaveManager, the other in PlayerPrefs.
 */
using UnityEngine;

public class PlayerAnalyticsInstrument
{
    public virtual void OnGamePaused(bool paused) { }

    public virtual void OnFreePlayStarted() { }
    public virtual void OnFreePlayFinished(int lvlIdx, int numStars, int numPoints) { }

    public virtual void OnContestLevelStarted() { }
    public virtual void OnContestLevelEnded() { }
    public virtual void OnSuperPowerPlaceCollected(string placeID) { }
    public virtual void OnContestRewardCollected(bool wasParticipation) { }

    public virtual void OnTutorialStarted() { }
    public virtual void OnTutorialEnded() { }
    public virtual void OnSyncSceneStarted() { }
    public virtual void OnSyncSceneEnded() { }
    public virtual void OnBarrierUnlocked(int levelId) { }
    public virtual void OnAddStarted() { }
    public virtual void OnAddWatched() { }
    public virtual void OnPurchaseMade(string friendlyProductID) { }
    public virtual void OnCompanionUnlocked(CompanionBase.Tpe tpe) { }
    public virtual void OnPowerupUsed(int powerupId) { }
    public virtual void OnExtraMovesOnLevelEndUsed() { }

    public virtual void OnMenuSceneStarted() { }

    public virtual void OnTutorialScreenChanged(MomTutorialManager.TutorialTpe tutorialType, int screenId) { }

    public virtual void OnSalesDeptDecoration(string step)
    {
    }

    public virtual void OnCommercialFloorBuild(int numberOfFloor)
    {
    }

    public virtual void OnResidentialFloorBuild(int numberOfFloor)
    {
    }

    public virtual void OnMinigameLaunch(ResourceManager.ResourcesTypes minigameResource, int levelID, PlayMinigameWindow.Difficulty difficulty)
    {
    }

    public virtual void OnMinigameEnd(ResourceManager.ResourcesTypes minigameResource, int levelID, PlayMinigameWindow.Difficulty difficulty, int points)
    {
    }

    public virtual void OnOrderCompleted(int numberOfOrdersExecuted)
    {
    }

    public virtual void OnRabbitProblemSolved()
    {
    }

    public virtual void OnResourcesEvent(bool added, ResourceManager.ResourcesTypes resourceName, int amount, string sourceCategory, string sourceName)
    {
    }

    public virtual void OnPlayerLvlUp(int newLevel)
    {
    }

    public virtual void OnRabbitLvlUp(int newLevel)
    {
    }

    public virtual void OnChooseAsistantStarted() { }
    public virtual void OnChooseAsistantEnded(RabbitAssistant.AssistantType rabAssistType) { }

    public virtual void OnRocketLaunched() { }

    /// <summary>
    /// Returns true only the first time it is called for a given key. A missing key reads as 0, the
    /// key is set to 1, and false is returned on every later call while the save keeps that flag.
    /// </summary>
    protected bool SetEventAsReportedIfNeeded(string name)
    {
        if (GameSaveManager.Singleton.GetInt(name, 0) == 0)
        {
            GameSaveManager.Singleton.SetInt(name, 1);
            // Saving at once keeps the flag if the game closes before its next save, so the event
            // is not sent again.
            GameSaveManager.Singleton.Resave();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same once-only rule, but the flag lives in PlayerPrefs, outside the game save.
    /// PlayerPrefs.GetInt returns 0 for a missing key.
    /// </summary>
    protected bool SetEventAsReportedIfNeededPrefs(string name)
    {
        if (PlayerPrefs.GetInt(name) == 0)
        {
            PlayerPrefs.SetInt(name, 1);
            PlayerPrefs.Save();
            return true;
        }

        return false;
    }
}
