/*
 * Tracks the building and launch of a rocket made of an ordered array of RocketPart objects, where
 * a part's index is its ID. XP levels unlock parts through OnXPChanged, and each RocketPart
 * reports the start and end of its build back here. Finishing the last part moves the launch
 * through locked, ready and launched. The built part ID, launch progress and launch time are saved
 * in GameSaveManager under keys built from c_saveString, and LoadRocket replays them in Awake.
 * Update runs the countdown against server-synced time, and listeners are told whether an unlocked
 * part waits to be built.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class RocketManager : MonoBehaviour, XPLevelManager.XPChangeListener
{
    [SerializeField]
    RocketPart[] m_rocketParts;
    [SerializeField]
    Text m_rocketBuildProgressText;
    [SerializeField]
    RabbitVisController m_spaceAssistant;
    [SerializeField]
    SpriteRenderer m_rocketFrame;
    [SerializeField]
    RocketLaunchPanel m_rocketLaunchPanel;
    [SerializeField]
    Transform m_rocketBuildProgress;
    [SerializeField]
    Transform m_rocketFlyingPart;
    [SerializeField]
    Transform m_spaceAssistantInRocketPlace;
    [SerializeField]
    Transform m_launchInfoboard;
    [SerializeField]
    Transform m_rocketLaunchFX;

    /// <summary>
    /// Saved as its int value under c_saveString + "_LaunchProgress". The load default -1 maps to
    /// None, which stays the state until the last part is built.
    /// </summary>
    private enum LaunchProgress
    {
        None = -1,
        LaunchLocked,
        LaunchReady,
        Launched,
    }

    /// <summary>
    /// Added to the current time when the last part is built, so the default of 24 makes the launch
    /// ready one day later.
    /// </summary>
    public int m_rocketLaunchPreparationtimeInHours = 24;

    private const string c_applauseAnimName = "Applause";
    public const string c_saveString = "RocketPartsBuildSaveString";
    /// <summary>
    /// XP level 1 unlocks part 0, and OnXPChanged maps level L to part index L - 1.
    /// </summary>
    private const int c_lvlOfFirstRocketPart = 1;

    /// <summary>
    /// These two fields hold the highest part index unlocked by XP level and the highest index
    /// built, where -1 means none. A part is ready to build while the first is greater than the
    /// second.
    /// </summary>
    private int m_currentUnlockedPartMaxID = -1;
    private int m_currentBuildPartMaxID = -1;
    /// <summary>
    /// True between a part's build start and its end. While it is set, OnXPChanged does not ready
    /// the part after the highest built one, which is the part being built.
    /// </summary>
    private bool m_buildingInProgress;
    private System.DateTime m_launchTime;
    private LaunchProgress m_launchProgress = LaunchProgress.None;

    private List<RocketManagerListner> m_rocketManagerListners = new List<RocketManagerListner>();
    private static RocketManager m_singleton;
    public int m_rocketLaunchSpeed;
    public AnimationCurve m_animRocketSpeedCurve;


    public bool IsPartOfRocketReadyToBuild { get { return m_currentUnlockedPartMaxID > m_currentBuildPartMaxID; } }
    public static RocketManager Singleton { get { return m_singleton; } }

    public interface RocketManagerListner
    {
        void OnRocketPartsReadyToBuild();
        void NoRocketPartsReadyToBuild();
    }


    private void Awake()
    {
        // Hides the launch panel before LoadRocket runs, because LoadRocket may show it again for
        // a saved locked or ready launch.
        m_rocketLaunchPanel.Initialize();
        //part of the singleton patern
        if (m_singleton == null)
        {
            m_singleton = this;
        }
        else if (m_singleton != this)
        {
            Destroy(gameObject);
        }

        for (int i = 0; i < m_rocketParts.Length; ++i)
        {
            m_rocketParts[i].Intialize(i);
        }
        if (0 < m_rocketParts.Length)
        {
            // Part 0 is shown with its level requirement, and the OnXPChanged call below makes it
            // buildable once level 1 is reached.
            m_rocketParts[0].PartVisibleNotReadyToBuidl();
        }
        m_launchInfoboard.gameObject.SetActive(false);

        LoadRocket();

        // Runs after LoadRocket so that the built ID is restored before the current level decides
        // which part to mark ready.
        XPLevelManager.Singleton.AddToXPChangeListenersList(this);
        OnXPChanged(XPLevelManager.Singleton.GetXP());

        m_rocketLaunchFX.gameObject.SetActive(false);
        SetRocketProgressTxt();
    }

    //Define what the rocket looks like acording to the save data
    private void LoadRocket()
    {
        int savedBuildPartMaxID = GameSaveManager.Singleton.GetInt(c_saveString, -1);
        // Each built part reports back through OnBuildPartOfShip with onload set, which raises the
        // built ID and shows the next part; so the saved ID, not the raised one, bounds the loop.
        for (int i = 0; i <= savedBuildPartMaxID; ++i)
        {
            m_rocketParts[i].BuildPart(true);
        }

        // This is written only when the last part is built or the launch advances, so a game with
        // parts still to build loads None and takes none of the branches.
        m_launchProgress = (LaunchProgress)GameSaveManager.Singleton.GetInt(c_saveString + "_LaunchProgress", -1);
        if (m_launchProgress == LaunchProgress.LaunchLocked)
        {
            m_launchTime = PeriodicFeatureTimerCharges.LoadDateTime(c_saveString + "_LaunchTime");
            // onLoad keeps the saved launch time instead of starting a new preparation period.
            StartPreapreToLunch(true);
        }
        else if (m_launchProgress == LaunchProgress.LaunchReady)
        {
            m_rocketFrame.gameObject.SetActive(false);
            m_spaceAssistant.gameObject.transform.position = m_spaceAssistantInRocketPlace.position;
            m_rocketLaunchPanel.OnRocketLaunchReadyLoad();
        }
        else if (m_launchProgress == LaunchProgress.Launched)
        {
            m_rocketFlyingPart.gameObject.SetActive(false);
            m_rocketBuildProgress.gameObject.SetActive(false);
            m_rocketFrame.gameObject.SetActive(false);
            m_launchInfoboard.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        // A last part counted built on load (the game closed during its animation) has no
        // countdown yet; it ends its build here once the time is synced, which starts it.
        if (m_launchProgress == LaunchProgress.None && m_currentBuildPartMaxID + 1 >= m_rocketParts.Length && TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            OnBuildPartOfShip(m_currentBuildPartMaxID);
        }

        if (m_launchProgress == LaunchProgress.LaunchLocked) //can be just a Coroutine
        {
            // Until time is synced with the server, neither the timer nor the launch state
            // advances.
            if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
            {
                return;
            }

            if (TimeManagerTD.Singleton.GetCurrDateTime() < m_launchTime)
            {
                m_rocketLaunchPanel.UpdateLaunchTimer(m_launchTime - TimeManagerTD.Singleton.GetCurrDateTime());
            }
            else
            {
                // Saving LaunchReady makes the next load take the ready branch of LoadRocket
                // instead of restarting the countdown.
                m_rocketLaunchPanel.OnRocketLaunchReady();
                m_launchProgress = LaunchProgress.LaunchReady;
                GameSaveManager.Singleton.SetInt(c_saveString + "_LaunchProgress", (int)m_launchProgress);
                GameSaveManager.Singleton.Resave();
            }
        }
    }

    //what to do when the player lvls up
    public void OnXPChanged(int currentXP)
    {
        // Uses the current level, not currentXP. With 5 parts, level 3 gives 2 and unlocks parts 0
        // to 2, while level 9 gives 8 and is capped to 4. Nothing happens unless the unlocked ID
        // rises.
        int xpLvl = XPLevelManager.Singleton.GetCurrentLevel() - c_lvlOfFirstRocketPart;
        if (m_currentUnlockedPartMaxID < xpLvl)
        {
            if (xpLvl < m_rocketParts.Length)
            {
                m_currentUnlockedPartMaxID = xpLvl;
            }
            else
            {
                m_currentUnlockedPartMaxID = m_rocketParts.Length - 1;
            }

            if ((m_currentUnlockedPartMaxID > m_currentBuildPartMaxID) && !m_buildingInProgress)
            {
                // Parts are built in order, so only the part after the highest built one becomes
                // buildable, even when several are unlocked.
                m_rocketParts[m_currentBuildPartMaxID + 1].PartReadyToBuild();
            }

            BroadcastIsRocketPartReadyToBuild();
        }
    }

    //Called when clicking on the building of the rocket
    public void OnBuildPartOfShipStarted(int rocketPartID)
    {
        m_buildingInProgress = true;
        m_spaceAssistant.Animator.Play(c_applauseAnimName);

        // The part is saved as built before its animation ends, so closing the game mid-animation
        // loads it as built.
        GameSaveManager.Singleton.SetInt(c_saveString, rocketPartID);
        GameSaveManager.Singleton.Resave();
    }

    //what to do when finish building a part 
    public void OnBuildPartOfShip(int rocketPartID, bool onload = false)
    {
        m_buildingInProgress = false;

        m_currentBuildPartMaxID = rocketPartID;

        // On load the ID already comes from the save, so it is not written back.
        if (!onload)
        {
            GameSaveManager.Singleton.SetInt(c_saveString, m_currentBuildPartMaxID);
            GameSaveManager.Singleton.Resave();
        }

        //the next part if unlocked or visible if not
        if (m_currentUnlockedPartMaxID > m_currentBuildPartMaxID)
        {
            // The index is in range: the unlocked ID never exceeds the last index, and here the
            // built ID is below it.
            m_rocketParts[rocketPartID + 1].PartReadyToBuild();
        }
        else if (rocketPartID + 1 < m_rocketParts.Length)
        {
            // After the last part there is nothing left to show.
            m_rocketParts[rocketPartID + 1].PartVisibleNotReadyToBuidl();
        }

        SetRocketProgressTxt();

        BroadcastIsRocketPartReadyToBuild();

        // Skipped on load, because LoadRocket restores the saved launch progress and Update
        // handles a last part that loads as built with no launch state.
        if (!onload && (m_currentBuildPartMaxID + 1 >= m_rocketParts.Length))
        {
            m_launchProgress = LaunchProgress.LaunchLocked;
            StartPreapreToLunch();
            GameSaveManager.Singleton.SetInt(c_saveString + "_LaunchProgress", (int)m_launchProgress);
            GameSaveManager.Singleton.Resave();
        }
    }

    private void StartPreapreToLunch(bool onLoad = false)
    {
        m_rocketFrame.gameObject.SetActive(false);

        if (!onLoad)
        {
            // For example, with synced time 10:00 and the default 24 hours, the launch becomes
            // ready at 10:00 the next day.
            m_launchTime = TimeManagerTD.Singleton.GetCurrDateTime() + new System.TimeSpan(m_rocketLaunchPreparationtimeInHours, 0, 0);
        }

        // Rewritten even on load, when it is the value that was just read.
        PeriodicFeatureTimerCharges.SaveDateTimeNoResave(c_saveString + "_LaunchTime", m_launchTime);
        GameSaveManager.Singleton.Resave();

        m_rocketLaunchPanel.StartLaunchCountdown(m_launchTime - TimeManagerTD.Singleton.GetCurrDateTime());
        m_spaceAssistant.gameObject.transform.position = m_spaceAssistantInRocketPlace.position;
    }

    public void LaunchRocket()
    {
        m_rocketFrame.gameObject.SetActive(false);
        m_rocketBuildProgress.gameObject.SetActive(false);
        StartCoroutine(LaunchRocketAnimation());
        // Launched is saved as the flight begins, so a reload during the flight shows the info
        // board without replaying it.
        m_launchProgress = LaunchProgress.Launched;
        GameSaveManager.Singleton.SetInt(c_saveString + "_LaunchProgress", (int)m_launchProgress);
        GameSaveManager.Singleton.Resave();
    }

    IEnumerator LaunchRocketAnimation()
    {
        int rocketMaxFlightHeight = 1000;
        // This is integer division: speed 300 gives 3 seconds, not 3.33. m_rocketLaunchSpeed must
        // be nonzero, or the division throws.
        float flightTime = rocketMaxFlightHeight / m_rocketLaunchSpeed;
        float currtime = 0;
        yield return new WaitForSeconds(1);
        m_rocketLaunchFX.gameObject.SetActive(true);
        // The loop ends on world height, not on time. The curve keeps being sampled past 1 if the
        // climb takes longer than flightTime.
        while (m_rocketFlyingPart.transform.position.y < rocketMaxFlightHeight)
        {
            float timeDelta = Time.deltaTime;
            currtime += timeDelta;

            // Each frame the rocket rises by deltaTime × speed × curve value. At currtime 2 of a
            // flightTime of 4, the curve is read at 0.5.
            float translateY = Time.deltaTime * (m_rocketLaunchSpeed * m_animRocketSpeedCurve.Evaluate(currtime / flightTime));
            m_rocketFlyingPart.transform.Translate(0, translateY, 0);
            yield return null;
        }
        m_rocketFlyingPart.gameObject.SetActive(false);
        m_launchInfoboard.gameObject.SetActive(true);
    }

    //NOTIFY LISTENERS
    private void BroadcastIsRocketPartReadyToBuild()
    {
        foreach (RocketManagerListner listener in m_rocketManagerListners)
        {
            // Each listener gets exactly one of the two callbacks per broadcast, chosen by the
            // same test as IsPartOfRocketReadyToBuild.
            if (m_currentUnlockedPartMaxID > m_currentBuildPartMaxID)
            {
                listener.OnRocketPartsReadyToBuild();
            }
            else
            {
                listener.NoRocketPartsReadyToBuild();
            }
        }
    }

    public void AddToRocketListenersList(RocketManagerListner listener)
    {
        m_rocketManagerListners.Add(listener);
    }

    public void RemoveListnerFromRocketListenersList(RocketManagerListner listener)
    {
        m_rocketManagerListners.Remove(listener);
    }

    private void SetRocketProgressTxt()
    {
        string toLoc = LocalizationSystem.m_Singleton.GetLocalizedString("RocketPartsBuild");
        // Shows a count rather than an ID: with a highest built ID of 1 out of 5 parts, %current
        // becomes 2 and %overall becomes 5.
        toLoc = LocalizationSystem.m_Singleton.AddParamToText(toLoc, "%current", (m_currentBuildPartMaxID + 1).ToString());
        toLoc = LocalizationSystem.m_Singleton.AddParamToText(toLoc, "%overall", m_rocketParts.Length.ToString());
        m_rocketBuildProgressText.text = toLoc;
    }

    private void OnDestroy()
    {
        XPLevelManager.Singleton.RemoveListnerFromXPChangeListenersList(this);
    }

    public void LoadRocketTimeCheat()
    {
        // Replaces the launch time in memory with the saved one, so a changed saved value takes
        // effect in the countdown in Update.
        m_launchTime = PeriodicFeatureTimerCharges.LoadDateTime(c_saveString + "_LaunchTime");
    }
}
