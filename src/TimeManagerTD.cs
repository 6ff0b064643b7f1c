using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// The game's clock: the date-time the game server answered, moved on by the game time run since.
/// Timers and daily rewards trust it only once IsTimeSyncedWithServer. Pausing the game stops the
/// game time, and with it this clock.
/// </summary>
public class TimeManagerTD : MonoBehaviour
{
    const string c_timeRequest = "time";
    /// <summary>
    /// Real seconds between asks while the server has not answered.
    /// </summary>
    const float c_retryDelay = 3f;

    static string s_serverAddress;

    /// <summary>
    /// The game server's address, ending in '/'; the setting in Resources/GameServer unless set.
    /// </summary>
    public static string ServerAddress
    {
        get
        {
            if (s_serverAddress == null)
            {
                s_serverAddress = ((TextAsset)Resources.Load("GameServer")).text.Trim();
            }
            return s_serverAddress;
        }
        set { s_serverAddress = value; }
    }

    // Until the server answers, the clock runs from the device's time.
    DateTime m_syncedDateTime = DateTime.UtcNow;
    float m_gameTimeAtSync;
    bool m_isGamePaused;

    public bool IsTimeSyncedWithServer { get; private set; }

    private static TimeManagerTD m_singleton = null;

    public static TimeManagerTD Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("TimeManagerTD"));
                m_singleton = inst.GetComponent<TimeManagerTD>();
            }
            return m_singleton;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_gameTimeAtSync = Time.time;
    }

    void Start()
    {
        StartCoroutine(SyncWithServer());
    }

    /// <summary>
    /// Asks the server for its time until it answers. The waits between asks run on real time, as
    /// the sync window pauses the game meanwhile.
    /// </summary>
    IEnumerator SyncWithServer()
    {
        bool failedBefore = false;
        while (!IsTimeSyncedWithServer)
        {
            WWW request = new WWW(ServerAddress + c_timeRequest);
            yield return request;

            DateTime serverTime;
            if (string.IsNullOrEmpty(request.error) && DateTime.TryParse(request.text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out serverTime))
            {
                m_syncedDateTime = serverTime;
                m_gameTimeAtSync = Time.time;
                IsTimeSyncedWithServer = true;
                Debug.Log("Time synced with the server: " + serverTime.ToString("u", CultureInfo.InvariantCulture));
                yield break;
            }

            if (!failedBefore)
            {
                Debug.LogWarning("Time sync with the server failed (" + request.error + "); retrying");
                failedBefore = true;
            }
            for (float wait = c_retryDelay; wait > 0f; wait -= GetRealTimeDelta())
            {
                yield return null;
            }
        }
    }

    public DateTime GetCurrDateTime()
    {
        return m_syncedDateTime.AddSeconds(Time.time - m_gameTimeAtSync);
    }

    /// <summary>
    /// This frame's time, running on while the game is paused.
    /// </summary>
    public float GetRealTimeDelta()
    {
        return Time.unscaledDeltaTime;
    }

    public void PauseGame()
    {
        m_isGamePaused = true;
        Time.timeScale = 0f;
    }

    public void ResumeGame()
    {
        m_isGamePaused = false;
        Time.timeScale = 1f;
    }

    public bool IsGamePaused()
    {
        return m_isGamePaused;
    }
}
