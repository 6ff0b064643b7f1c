/*
 * Shows a blocking sync window while TimeManagerTD reports that the clock is not synced with the
 * server. Update pauses the game and opens the window when needed, and it switches to a retry
 * prompt after m_syncTimeOut seconds. Once the clock is synced, it closes the window and resumes
 * the game after m_minDisplayTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeSynchroManager : MonoBehaviour {

    [SerializeField]
    private Button m_retrySyncBtn;
    [SerializeField]
    private float m_syncTimeOut = 5f;
    [SerializeField]
    private float m_delayBeforeShowWindow = 1f;
    [SerializeField]
    private float m_minDisplayTime = 1f;
    [SerializeField]
    private Text m_synchroText;
    [SerializeField]
    private GameObject m_loadingCircle;
    [SerializeField]
    private GameObject m_window;
    /// <summary>
    /// Holds the time spent waiting for sync since the window opened or retry was pressed; it stops
    /// being increased once it reaches m_syncTimeOut.
    /// </summary>
    private float m_syncTimer;
    /// <summary>
    /// Holds the time spent with the window open after sync succeeded, and it only grows in the
    /// synced branch of Update.
    /// </summary>
    private float m_displayTimer;

    void Awake()
    {

    }

    /// <summary>
    /// The window opens and the game pauses when the app goes to the background. On return, if the
    /// clock is synced, Update closes it after m_minDisplayTime and calls ResumeGame.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            TimeManagerTD.Singleton.PauseGame();
            OpenSyncWindow();
        }
    }

    public void OpenSyncWindow()
    {
        m_window.SetActive(true);
        m_syncTimer = 0;
        m_displayTimer = 0;
        m_synchroText.text = "Sync in progress....";
        m_retrySyncBtn.gameObject.SetActive(false);
        m_loadingCircle.SetActive(true);
        m_displayTimer = 0;
    }

    public void OnRetryBtnClicked()
    {
        // Resetting the timer puts Update back into the waiting state, so the progress message and
        // loading circle return until the timeout passes again.
        m_syncTimer = 0;
        m_retrySyncBtn.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            if (m_syncTimer < m_syncTimeOut)
            {
                m_syncTimer += TimeManagerTD.Singleton.GetRealTimeDelta();
            }

            if (!m_window.activeInHierarchy)
            {
                TimeManagerTD.Singleton.PauseGame();
                OpenSyncWindow();
            }
            if (m_syncTimer >= m_syncTimeOut)
            {
                m_synchroText.text = "Check Your internet connection!";
                m_retrySyncBtn.gameObject.SetActive(true);
                m_loadingCircle.SetActive(false);

            }
            else
            {
                m_synchroText.text = "Sync in progress....";
                m_loadingCircle.SetActive(true);

            }
        }
        else if (m_window.activeInHierarchy)
        {
            m_displayTimer += TimeManagerTD.Singleton.GetRealTimeDelta();
            // Example: with m_minDisplayTime 1, if sync completes right after the window opens,
            // the window stays until the synced time exceeds 1 second instead of closing on the
            // next frame.
            if (m_displayTimer > m_minDisplayTime)
            {
                m_synchroText.text = string.Empty;
                m_loadingCircle.SetActive(false);
                OnCloseSyncWindow();
            }
        }
    }

    public void OnCloseSyncWindow()
    {
        m_window.SetActive(false);
        TimeManagerTD.Singleton.ResumeGame();
    }
}
