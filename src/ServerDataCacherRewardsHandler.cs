/*
 * Keeps the list of contest rewards the player can collect, fetches it from the server, and
 * handles collecting one reward at a time. Update polls the collect request while a collection
 * runs, then polls the rewards request while refreshing. It starts a new fetch only when at least
 * one listener is registered, no fetch has succeeded since the last server sync, and the retry
 * time has passed. OnSynchronizedWithServer clears the data and allows an immediate fetch. A
 * separate count of pending rewards is persisted and kept apart from the list. Both request
 * objects are created once and reused.
 */
using System.Collections.Generic;
using UnityEngine;

public class ServerDataCacherRewardsHandler
{
    // Connection to parent data
    public interface Listner
    {
        void OnRewardsDataRecieved(List<CachedContestRewardData> data);
        void OnRewardsDataRefreshStarted();
        void OnRewardsDataRefreshFailed();
        void OnRewardCollected();
        void OnRewardCollectionFailed(string errorId, bool retryIsAnOption);
    }

    // Response states
    private bool m_rewardsObtained = false;
    private State m_state = State.Idle;
    /// <summary>
    /// Earliest realtimeSinceStartup for the next fetch; 0 at start and after a sync.
    /// </summary>
    private float m_nextRefreshTime;
    /// <summary>
    /// Seconds to wait before fetching again after a failed fetch.
    /// </summary>
    private const float c_refreshIntervalAfterError = 30;
    public float NextRefreshTime
    {
        get
        {
            return m_nextRefreshTime;
        }
    }

    // Data
    private List<CachedContestRewardData> m_rewardsData = new List<CachedContestRewardData>(10);
    private List<Listner> m_listners = new List<Listner>(5);

    // Active requests
    private ServerRewardsRequest m_rewardsRequest;
    private ServerCollectRewardRequest m_collectRewardRequest;
    /// <summary>
    /// Only one collection runs at a time. The flag is set when the request is sent and cleared on
    /// OK or Error.
    /// </summary>
    private bool m_collectingReward = false;

    // Vars
    private int m_numPendingRewards = 0;
    /// <summary>
    /// Taken from the save data, from syncs and from successful collections, not from the length of
    /// the rewards list.
    /// </summary>
    public int PendingServerRewards { get { return m_numPendingRewards; } }

    public ServerDataCacherRewardsHandler(Transform requestsParent, ServerRewardsRequest rewardsRequestPrefab, ServerCollectRewardRequest collectRewardPrefab)
    {
        m_collectRewardRequest = GameObject.Instantiate(collectRewardPrefab);
        m_collectRewardRequest.transform.parent = requestsParent;

        m_rewardsRequest = GameObject.Instantiate(rewardsRequestPrefab);
        m_rewardsRequest.transform.parent = requestsParent;

        m_numPendingRewards = GameSaveManager.Singleton.GetInt("sdc_pending_rew", 0);
    }
    public void AddListner(Listner listner)
    {
        // A listener added after a fetch is not sent the existing data; it can read
        // GetActiveRewards.
        m_listners.Add(listner);
	}
    public void RemoveListner(Listner listner)
    {
        m_listners.Remove(listner);
    }

	// Access
	public List<CachedContestRewardData> GetActiveRewards()
    {
        // Expired entries are removed first. The live list is returned, so the caller sees later
        // changes to it.
        ClearListFromExpiredRewards();
        return m_rewardsData;
    }
	private void ClearListFromExpiredRewards()
    {
        // An entry is dropped once the current UTC time is past its ExpirationDate. The i--
        // re-checks the element that shifted into the removed slot.
        var currentDate = System.DateTime.Now.ToUniversalTime();
        for (int i = 0; i < m_rewardsData.Count; i++)
        {
            if (currentDate > m_rewardsData[i].ExpirationDate)
            {
                m_rewardsData.RemoveAt(i);
                i--;
            }
        }
    }

    // Collected reward handling
    private void ReportRewardCollectionError(string errorId, bool retryIsAnOption)
    {
        // The copy lets a listener remove itself in its callback without disturbing the loop.
        List<Listner> copiedListnersList = new List<Listner>(m_listners.Count);
        copiedListnersList.AddRange(m_listners);
        for (int i = 0; i < copiedListnersList.Count; i++)
        {
            copiedListnersList[i].OnRewardCollectionFailed(errorId, retryIsAnOption);
        }
    }
    /// <summary>
    /// A busy handler reports an error that allows a retry. A contest with no cached, unexpired
    /// reward reports an error that does not. Only the contest id is checked; rewardIdx is sent as
    /// given, and the result is delivered later from Update.
    /// </summary>
    public void CollectServerReward(int contestId, int rewardIdx)
    {
        if (m_collectingReward)
        {
            ReportRewardCollectionError("rew_coll_error_busy", true);
            return;
        }
        
        ClearListFromExpiredRewards();
        CachedContestRewardData rewardData = GetReward(contestId);
        if (rewardData == null)
        {
            ReportRewardCollectionError("rew_coll_not_exist", false);
            return;
        }

        m_collectingReward = true;
        m_collectRewardRequest.SendCollectRequest(contestId, rewardIdx);
    }
    public CachedContestRewardData GetReward(int contestId)
    {
        for (int i = 0; i < m_rewardsData.Count; i++)
        {
            if (m_rewardsData[i].ContestID == contestId)
            {
                return m_rewardsData[i];
            }
        }
        return null;
    }

    // Update
    public void Update()
    {
        // Collection is polled before the refresh early return, so its result is handled even in
        // the middle of a fetch.
        if (m_collectingReward)
        {
            UpdateCollectingReward();
        }

        if (m_state == State.Refreshing)
        {
            UpdateDataRefreshing();
            return;
        }
        // With no listeners, no new fetch is started; one already in flight is still polled above.
        if (m_listners.Count == 0)
        {
            return;
        }
        if (!m_rewardsObtained && Time.realtimeSinceStartup > m_nextRefreshTime)
        {
            RefreshData();
        }
    }
    private void UpdateCollectingReward()
    {
        if (m_collectRewardRequest.RequestState == ServerRequest.ERequestState.Error)
        {
            m_collectingReward = false;
            ReportRewardCollectionError("rew_coll_server_error", true);
        }
        else if (m_collectRewardRequest.RequestState == ServerRequest.ERequestState.OK)
        {
            m_collectingReward = false;
            // The contest id and reward index stored on the request pick the entries to remove.
            RemoveReward(m_collectRewardRequest.LastContestID, m_collectRewardRequest.LastRewardIdx);

            // Report success
            List<Listner> copiedListnersList = new List<Listner>(m_listners.Count);
            copiedListnersList.AddRange(m_listners);
            for (int i = 0; i < copiedListnersList.Count; i++)
            {
                copiedListnersList[i].OnRewardCollected();
            }
        }
    }
    private void RemoveReward(int contestId, int rewardIdx)
    {
        for (int i = 0; i < m_rewardsData.Count; i++)
        {
            if (m_rewardsData[i].ContestID == contestId &&
                m_rewardsData[i].RewardIdx == rewardIdx)
            {
                m_rewardsData.RemoveAt(i);
                i--;
            }
        }

        // The count drops by one even if no entry matched. From 2 it becomes 1; from 0 it stays 0
        // after clamping.
        SetPendingRewards(m_numPendingRewards - 1);
    }
    public void OnSynchronizedWithServer(int numPendingRewards)
    {
        // Resetting the time and the flag lets the next Update with listeners fetch at once.
        m_nextRefreshTime = 0;
        m_rewardsObtained = false;
        m_rewardsData.Clear();

        SetPendingRewards(numPendingRewards);
    }
    private void SetPendingRewards(int num)
    {
        // Clamped at 0, then persisted and resaved on every change.
        if (num < 0)
        {
            num = 0;
        }
        m_numPendingRewards = num;
        GameSaveManager.Singleton.SetInt("sdc_pending_rew", m_numPendingRewards);
        GameSaveManager.Singleton.Resave();
    }
    private void UpdateDataRefreshing()
    {
        // On Error the listeners are told and a retry is scheduled: a failure at 200 s allows the
        // next fetch after 230 s.
        if (m_rewardsRequest.RequestState == ServerRequest.ERequestState.Error)
        {
            for (int i = 0; i < m_listners.Count; i++)
            {
                m_listners[i].OnRewardsDataRefreshFailed();
            }

            m_state = State.Idle;
            m_nextRefreshTime = Time.realtimeSinceStartup + c_refreshIntervalAfterError;
        }
        else if (m_rewardsRequest.RequestState == ServerRequest.ERequestState.OK)
        {
            m_rewardsData.Clear();
            m_rewardsData.AddRange(m_rewardsRequest.RecievedRewards);

            // A copy, so a listener that removes itself in its callback skips none of the others.
            List<Listner> listners = new List<Listner>(m_listners);
            for (int i = 0; i < listners.Count; i++)
            {
                listners[i].OnRewardsDataRecieved(m_rewardsData);
            }

            // After success the state returns to Idle, and m_rewardsObtained prevents further
            // fetches.
            m_state = State.Idle;

            // Mark that we already have data recieved
            m_rewardsObtained = true;
        }
    }
    private void RefreshData()
    {
        // The state is set before notifying and sending, so the next Update polls the request.
        m_state = State.Refreshing;
        for (int i = 0; i < m_listners.Count; i++)
        {
            m_listners[i].OnRewardsDataRefreshStarted();
        }
        m_rewardsRequest.SendRewardsRequest();
    }

    private enum State
    {
        Refreshing,
        Idle,
    }
}
