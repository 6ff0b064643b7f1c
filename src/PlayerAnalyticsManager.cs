/*
 * Fans every analytics call out to a fixed list of instruments, in the order they were added. The
 * Singleton getter creates the object lazily from a Resources prefab, and the object then lives
 * across scene loads. Only the contest-reward and contest-attempt calls touch state: each bumps a
 * counter in the save and calls Resave before the instruments hear of the event. The other calls
 * forward their arguments unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands each of the game's analytics events to every instrument, which decide what to report.
/// It also counts, in the save, the contest rewards collected and the contest attempts finished.
/// </summary>
public class PlayerAnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// These are save keys. A renamed key reads as 0 in existing saves, so the counts would
    /// restart.
    /// </summary>
    const string c_numRewardsCollectedSaveId = "anal_num_rewards_collected";
    const string c_numFinishedContestAttemptsSaveId = "anal_num_finished_contest_attempts";

    /// <summary>
    /// The order of this list is the order in which the instruments receive each event.
    /// </summary>
    List<PlayerAnalyticsInstrument> m_instruments = new List<PlayerAnalyticsInstrument>();

    /// <summary>
    /// Only the Singleton getter sets this.
    /// </summary>
    private static PlayerAnalyticsManager m_singleton = null;

    public static PlayerAnalyticsManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                // Awake runs during Instantiate for an active prefab, so both instruments are
                // registered before the getter returns.
                GameObject inst = (GameObject)Instantiate(Resources.Load("PlayerAnalyticsManager"));
                m_singleton = inst.GetComponent<PlayerAnalyticsManager>();
            }
            return m_singleton;
        }
    }

    void Awake()
    {
        // Keeps the manager and its instruments' state alive when scenes change.
        DontDestroyOnLoad(gameObject);
        m_instruments.Add(new PlayerAnalyticsFirstImpressions());
        m_instruments.Add(new PlayerAnalyticsInstrumentBLE());
    }

    public int GetNumRewardsCollected()
    {
        // A missing key reads as 0, so a fresh save starts both counts from zero.
        return GameSaveManager.Singleton.GetInt(c_numRewardsCollectedSaveId, 0);
    }

    public int GetNumFinishedContestAttempts()
    {
        return GameSaveManager.Singleton.GetInt(c_numFinishedContestAttemptsSaveId, 0);
    }

    public void OnContestRewardCollected(bool wasParticipation)
    {
        // This reads, adds one and writes back. Example: a stored 4 becomes 5.
        GameSaveManager.Singleton.SetInt(c_numRewardsCollectedSaveId, GetNumRewardsCollected() + 1);
        // Resave comes before the loop, so the saved count already includes this reward when the
        // instruments run.
        GameSaveManager.Singleton.Resave();
        // RewardsWindowLogic passes true for a participation reward and false for a server prize.
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnContestRewardCollected(wasParticipation);
    }

    public void OnContestLevelEnded()
    {
        // This counts the same way as rewards: a stored 0 becomes 1 on the first finished attempt.
        GameSaveManager.Singleton.SetInt(c_numFinishedContestAttemptsSaveId, GetNumFinishedContestAttempts() + 1);
        GameSaveManager.Singleton.Resave();
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnContestLevelEnded();
    }

    /// <summary>
    /// From here on the calls are plain pass-throughs, with no counting and no save.
    /// </summary>
    public void OnAddStarted()
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnAddStarted();
    }

    public void OnAddWatched()
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnAddWatched();
    }

    public void OnChooseAsistantStarted()
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnChooseAsistantStarted();
    }

    public void OnChooseAsistantEnded(RabbitAssistant.AssistantType assistType)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnChooseAsistantEnded(assistType);
    }

    public void OnCommercialFloorBuild(int numFloors)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnCommercialFloorBuild(numFloors);
    }

    public void OnResidentialFloorBuild(int numFloors)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnResidentialFloorBuild(numFloors);
    }

    public void OnCompanionUnlocked(CompanionBase.Tpe tpe)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnCompanionUnlocked(tpe);
    }

    public void OnExtraMovesOnLevelEndUsed()
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnExtraMovesOnLevelEndUsed();
    }

    public void OnMinigameLaunch(ResourceManager.ResourcesTypes resource, int level, PlayMinigameWindow.Difficulty difficulty)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnMinigameLaunch(resource, level, difficulty);
    }

    public void OnOrderCompleted(int numOrders)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnOrderCompleted(numOrders);
    }

    public void OnPlayerLvlUp(int level)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnPlayerLvlUp(level);
    }

    public void OnPowerupUsed(int powerupId)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnPowerupUsed(powerupId);
    }

    public void OnRabbitLvlUp(int level)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnRabbitLvlUp(level);
    }

    public void OnRabbitProblemSolved()
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnRabbitProblemSolved();
    }

    /// <summary>
    /// The instruments call this hook OnResourcesEvent.
    /// </summary>
    public void OnResourceEvent(bool gained, ResourceManager.ResourcesTypes type, int amount, string sourceCategory, string sourceName)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnResourcesEvent(gained, type, amount, sourceCategory, sourceName);
    }

    /// <summary>
    /// The instruments call this hook OnRocketLaunched.
    /// </summary>
    public void OnRocketLaunch()
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnRocketLaunched();
    }

    public void OnTutorialScreenChanged(MomTutorialManager.TutorialTpe tutorialType, int screenId)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnTutorialScreenChanged(tutorialType, screenId);
    }

    public void OnSalesDeptDecoration(string stage)
    {
        foreach (PlayerAnalyticsInstrument instrument in m_instruments)
            instrument.OnSalesDeptDecoration(stage);
    }
}
