/*
 * Caches per-contest score data (attempts made and highest score) from the server, and tracks the
 * attempt and score-improvement requests that callers start. Update is meant to run every frame.
 * In Idle it starts a fetch once the retry time has passed. In Refreshing it polls that fetch; on
 * success it replaces the cache, pushes it to every listener and moves to DataRecieved. Only in
 * DataRecieved does it poll the pending attempt and score requests, so their results are handled
 * only after the first successful fetch. Each of the two request kinds keeps one request object
 * and one listener, and clears both before calling that listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class ServerDataCacherCurrentScoresHandler
{
    // Connection to parent data
    private ServerDataCacherCurrentScoresHandler.RequestListner m_requestListner;
    /// <summary>
    /// Kept apart from the attempt listener, so an attempt result and a score result can be pending
    /// at the same time without overwriting each other's callback target.
    /// </summary>
    private ServerDataCacherCurrentScoresHandler.RequestListner m_scoreRequestListner;

    // Response states
    private State m_state = State.Idle;
    /// <summary>
    /// This is a realtimeSinceStartup value. It starts at 0, so the first Update in Idle starts a
    /// fetch; after a failed fetch it is pushed forward by the retry interval.
    /// </summary>
    private float m_nextRefreshTime;
    /// <summary>
    /// Seconds to wait before fetching again after the data request reports Error.
    /// </summary>
    private const float c_refreshIntervalAfterError = 60;

    // Prefabs for requests
    private ServerContestAttemptRequest m_attemptRequestPrefab;
    private ServerContestsImproveScoreRequest m_improveScoreRequestPrefab;

    // Data and containers
    private List<CachedContestScoresData> m_cachedScoresData = new List<CachedContestScoresData>(10);
    private List<Listner> m_listners = new List<Listner>(5);

    // Active requests
    private ServerContestsScoreRequest m_dataRequest;
    private Transform m_requestsParent;
    private ServerContestAttemptRequest m_currentAttemptRequest;
    private ServerContestsImproveScoreRequest m_improveScoreRequest;

	public ServerDataCacherCurrentScoresHandler(Transform requestsParent, ServerContestsScoreRequest contestRequestPrefab, ServerContestAttemptRequest attemptRequestPrefab, ServerContestsImproveScoreRequest improveScoreRequestPrefab)
    {
        m_requestsParent = requestsParent;
        m_attemptRequestPrefab = attemptRequestPrefab;
        m_improveScoreRequestPrefab = improveScoreRequestPrefab;

        // Create the persistent request object
        m_dataRequest = GameObject.Instantiate(contestRequestPrefab);
        m_dataRequest.transform.parent = requestsParent;
    }

    // Listner interface
    public interface Listner
    {
        void OnScoresDataRecieved(List<CachedContestScoresData> data);
    }
    /// <summary>
    /// If data has already arrived, the new listener is called at once with the current cache;
    /// otherwise it waits for the fetch. Nothing checks for duplicates, so a listener added twice
    /// is called twice.
    /// </summary>
    public void AddListner(Listner listner)
    {
        m_listners.Add(listner);
        if (m_state == State.DataRecieved)
        {
            listner.OnScoresDataRecieved(m_cachedScoresData);
        }
    }
    public void RemoveListner(Listner listner)
    {
        m_listners.Remove(listner);
    }

    // Update contests requests
    public interface RequestListner // Single use !
    {
        void OnRequestSuccessful();
        void OnRequestFailed();
        void OnContestEnded();
    }
    /// <summary>
    /// A contest missing from the basic contest data is answered with OnContestEnded and nothing is
    /// changed. Otherwise a cache entry is created if needed, and the attempt is counted locally
    /// before the server confirms it. The register flag is true only when the count was 0
    /// beforehand: the first call sends true and leaves AttemptsMade at 1, and a second call sends
    /// false. The listener is answered later from Update.
    /// </summary>
    public void OnNewContestAttempt(int contestId, ServerDataCacherCurrentScoresHandler.RequestListner listner)
    {
        if (ServerDataCacher.Singleton.BasicContestDataHandler.GetContestWithId(contestId) == null)
        {
            listner.OnContestEnded();
            return;
        }

        CachedContestScoresData cachedContest = GetContest(contestId);
        bool contestAttemptRegister = false;
        if (cachedContest == null)
        {
            cachedContest = new CachedContestScoresData(contestId);
            m_cachedScoresData.Add(cachedContest);
        }
        if (cachedContest.AttemptsMade == 0)
        {
            contestAttemptRegister = true;
        }
        // This optimistic increment is undone in UpdateSendingAttempt if the request ends in
        // Error.
        cachedContest.AttemptsMade++;

        // The field is simply reassigned. Only the most recent attempt request and its listener
        // are polled.
        m_currentAttemptRequest = GameObject.Instantiate(m_attemptRequestPrefab);
        m_currentAttemptRequest.transform.parent = m_requestsParent;
        m_currentAttemptRequest.InitializeAttemptRequest(contestAttemptRegister, contestId);
        m_currentAttemptRequest.SendRequestFirstTime();

        m_requestListner = listner;
    }
    /// <summary>
    /// A score that does not exceed the cached highest score is reported as successful at once,
    /// with no request. For example, with a highest score of 500, a score of 500 succeeds
    /// immediately, while 501 goes on to the contest check and a server request. The cached highest
    /// score changes only when the server confirms.
    /// </summary>
    public void UpdateContestScore(int contestId, int score, ServerDataCacherCurrentScoresHandler.RequestListner listner)
    {
        CachedContestScoresData contest = GetContest(contestId);
        if (score <= contest.HighestScore)
        {
            listner.OnRequestSuccessful();
            return;
        }
        if (ServerDataCacher.Singleton.BasicContestDataHandler.GetContestWithId(contestId) == null)
        {
            listner.OnContestEnded();
            return;
        }

        m_scoreRequestListner = listner;
        m_improveScoreRequest = GameObject.Instantiate(m_improveScoreRequestPrefab);
        m_improveScoreRequest.transform.parent = m_requestsParent;
        m_improveScoreRequest.InitializeScoreRequest(contestId, score);
        m_improveScoreRequest.SendRequestFirstTime();
    }
    /// <summary>
    /// Linear search by ContestID that returns the first match, or null when the contest is not
    /// cached.
    /// </summary>
    public CachedContestScoresData GetContest(int contestId)
    {
        for (int i = 0; i < m_cachedScoresData.Count; i++)
        {
            if (m_cachedScoresData[i].ContestID == contestId)
            {
                return m_cachedScoresData[i];
            }
        }
        return null;
    }
    /// <summary>
    /// The early return while Refreshing means no attempt or score result is handled in the same
    /// frame as fetch polling. When Idle starts a fetch, the state becomes Refreshing, so the
    /// DataRecieved block is skipped that frame too.
    /// </summary>
    public void Update()
    {
        if (m_state == State.Refreshing)
        {
            UpdateDataRefreshing();
            return;
        }
        if (m_state == State.Idle && Time.realtimeSinceStartup > m_nextRefreshTime)
        {
            RefreshData();
        }

        if (m_state == State.DataRecieved)
        {
            UpdateSendingAttempt();
            UpdateSendingScore();
        }
    }
    /// <summary>
    /// While the request is neither OK nor Error, nothing happens and it is polled again next
    /// frame. The listener is copied to a local and both fields are cleared before the callback, so
    /// the callback can start a new attempt without having it wiped.
    /// </summary>
    private void UpdateSendingAttempt()
    {
        if (m_currentAttemptRequest != null)
        {
            RequestListner requestListner = m_requestListner;
            if (m_currentAttemptRequest.RequestState == ServerRequest.ERequestState.OK)
            {
                // On confirmation, the contest id is passed to the powerups manager before the
                // listener is told of success.
                PowerupsManager.Singleton.OnContestEntered(m_currentAttemptRequest.ContestID);

                m_requestListner = null;
                m_currentAttemptRequest = null;
                if (requestListner != null)
                {
                    requestListner.OnRequestSuccessful();
                }
            }
            else if (m_currentAttemptRequest.RequestState == ServerRequest.ERequestState.Error)
            {
                // Change it back as the request failed
                CachedContestScoresData data = GetContest(m_currentAttemptRequest.ContestID);
                // The null check covers an entry that was dropped when a fetch finished while the
                // attempt was pending, because a successful fetch clears the cache.
                if (data != null)
                {
                    data.AttemptsMade--;
                }
                
                m_requestListner = null;
                m_currentAttemptRequest = null;
                if (requestListner != null)
                {
                    requestListner.OnRequestFailed();
                }
            }
        }
    }
    /// <summary>
    /// On OK the cached highest score is set to the score that was sent, with no further
    /// comparison. On Error the cache is left unchanged and only the listener is told.
    /// </summary>
    private void UpdateSendingScore()
    {
        if (m_improveScoreRequest != null)
        {
            RequestListner requestListner = m_scoreRequestListner;
            if (m_improveScoreRequest.RequestState == ServerRequest.ERequestState.OK)
            {
                CachedContestScoresData data = GetContest(m_improveScoreRequest.ContestID);
                if (data != null)
                {
                    data.HighestScore = m_improveScoreRequest.Score;
                }

                m_scoreRequestListner = null;
                m_improveScoreRequest = null;
                if (requestListner != null)
                {
                    requestListner.OnRequestSuccessful();
                }
            }
            else if (m_improveScoreRequest.RequestState == ServerRequest.ERequestState.Error)
            {
                m_scoreRequestListner = null;
                m_improveScoreRequest = null;
                if (requestListner != null)
                {
                    requestListner.OnRequestFailed();
                }
            }
        }
    }
    /// <summary>
    /// Nothing happens while the request is still pending. On Error the handler returns to Idle
    /// with a retry delay: a failure at 100 s allows the next fetch after 160 s. On OK it moves to
    /// DataRecieved, and Update only fetches from Idle, so no later fetch is started.
    /// </summary>
    private void UpdateDataRefreshing()
    {
        if (m_dataRequest.RequestState == ServerRequest.ERequestState.Error)
        {
            m_state = State.Idle;
            m_nextRefreshTime = Time.realtimeSinceStartup + c_refreshIntervalAfterError;
        }
        else if (m_dataRequest.RequestState == ServerRequest.ERequestState.OK)
        {
            m_cachedScoresData.Clear();
            // Server values replace the whole cache, including any attempt counts raised locally
            // before the fetch finished.
            m_cachedScoresData.AddRange(m_dataRequest.RecievedScores);

            for (int i = 0; i < m_listners.Count; i++)
            {
                m_listners[i].OnScoresDataRecieved(m_cachedScoresData);
            }

            m_state = State.DataRecieved;
        }
    }
    private void RefreshData()
    {
        m_state = State.Refreshing;
        m_dataRequest.SendDataRequest();
    }

    private enum State
    {
        Refreshing,
        Idle,
        DataRecieved,
    }
}
