/*
 * Caches leaderboard data per contest. Each ContestLB holds the total number of scores and the
 * player's place, plus LBPage objects that each hold one page of scores. Callers get a ContestLB
 * from GetContest, load its basic data, and then request pages. Both kinds of data are served from
 * cache for 120 s after a successful response; otherwise they are fetched with request objects
 * borrowed from two pools owned by the handler and returned when a response or abandoned error
 * arrives. Each contest and page keeps a single waiting Listner, cleared before it is called, so a
 * later call replaces an earlier unanswered one. The player's overall ranking place and score are
 * persisted through GameSaveManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ServerDataCacherLeaderboardsHandler
{
    // Requests prefabs
    private ServerGetLBPageRequest m_getLBRequestPrefab;
    private ServerGetNumLBScoresAndPlaceRequest m_getLBBasicDataPrefab;

    // Requests containers
    private Transform m_requestsParent;
    /// <summary>
    /// Request objects are reused instead of destroyed: the Get...FromPool methods take them out
    /// and the Return methods add them back.
    /// </summary>
    private List<ServerGetLBPageRequest> m_getLBRequestPool = new List<ServerGetLBPageRequest>();
    private List<ServerGetNumLBScoresAndPlaceRequest> m_getLBBasicDataPool = new List<ServerGetNumLBScoresAndPlaceRequest>();
    
    // List of contests data that is cached locally
    private List<ContestLB> m_contests = new List<ContestLB>(10);

    public ServerDataCacherLeaderboardsHandler(Transform requestsParent, ServerGetLBPageRequest lbRequestPrefab, ServerGetNumLBScoresAndPlaceRequest scoresAndPlaceRequestPrefab)
    {
        m_requestsParent = requestsParent;
        m_getLBRequestPrefab = lbRequestPrefab;
        m_getLBBasicDataPrefab = scoresAndPlaceRequestPrefab;

        // These restore the last ranking saved by OnNewUserRankingDataRecieved, defaulting to -1
        // and 0 when nothing has been saved.
        UserRankingPlace = GameSaveManager.Singleton.GetInt("ranking_place", -1);
        UserRankingScore = GameSaveManager.Singleton.GetInt("ranking_score", 0);
    }

    public int UserRankingScore { get; private set; }
    public int UserRankingPlace { get; private set; }

    public class LBScore
    {
        public int score;
        public string userName = string.Empty;
    }
    /// <summary>
    /// One page of one contest's leaderboard. It is its own request's listener, so responses arrive
    /// at OnPageRecieved and OnPageRecieveError.
    /// </summary>
    public class LBPage : ServerGetLBPageRequest.Listner
    {
        public LBPage(int pageIdx)
        {
            m_pageIdx = pageIdx;
        }

        // Page specific data
        public LBScore[] Scores { get { return m_scores; } }
        private LBScore[] m_scores;
        public int PageIdx { get { return m_pageIdx; } }
        private int m_pageIdx;
        public void RemoveListner()
        {
            m_listner = null;
        }

        // State
        private Listner m_listner;
        private ServerGetLBPageRequest m_request;
        /// <summary>
        /// This start value makes HasCachedData false until the first response: at 5 s, 5 -
        /// (-10000) = 10005, which is not under 120.
        /// </summary>
        private float m_lastRefreshTime = -10000;

        // Access
        public bool CanBeRemoved()
        {
            // A page with a request still in flight is kept, so that its pooled request is
            // eventually returned by the page's own callbacks.
            return (m_request == null);
        }
        public bool HasCachedData()
        {
            // True for 120 s after the last successful response. A page loaded at 300 s counts as
            // cached until 420 s.
            return (Time.realtimeSinceStartup - m_lastRefreshTime < 120f);
        }
        /// <summary>
        /// A cache hit answers at once without storing the listener. Otherwise the listener
        /// replaces any earlier waiting one. If a request is already in flight, the listener waits
        /// for it; if not, a pooled request is sent.
        /// </summary>
        public void GetLBData(Listner listner, int contestID, int itemsPerPage)
        {
            if (HasCachedData())
            {
                listner.OnPageLoaded(this);
                return;
            }
            m_listner = listner;
            if (m_request != null)
            {
                return;
            }

            m_request = ServerDataCacher.Singleton.LeaderboardHandler.GetRequestForLBPageFromPool();
            m_request.SendScoresRequest(contestID, m_pageIdx, itemsPerPage, this);
        }

        // ServerGetLBPageRequest.Listner implementation
        public void OnPageRecieved(LBScore[] scores)
        {
            // The timestamp starts the 120 s cache window. The request goes back to the pool and
            // the field is cleared before the callback, so the listener can call GetLBData again
            // from inside it.
            m_lastRefreshTime = Time.realtimeSinceStartup;

            m_scores = scores;
            ServerDataCacher.Singleton.LeaderboardHandler.ReturnRequestForLBPageToPool(m_request);
            m_request = null;

            if (m_listner != null)
            {
                Listner listner = m_listner;
                m_listner = null;
                listner.OnPageLoaded(this);
            }
        }
        public void OnPageRecieveError()
        {
            // When no one is waiting, for example after RemoveListner, the request is given back
            // and the page keeps its old data.
            if (m_listner == null)
            {
                ServerDataCacher.Singleton.LeaderboardHandler.ReturnRequestForLBPageToPool(m_request);
                m_request = null;
                return;
            }
            // When someone is waiting, the same request is resent after a delay. m_request stays
            // set, so CanBeRemoved stays false until a result arrives.
            m_request.ResendDelayed(2);
        }
    }
    public class ContestLB : ServerGetNumLBScoresAndPlaceRequest.Listner
    {
        /// <summary>
        /// Used both for NumPages and as the page size sent in page requests.
        /// </summary>
        public const int c_scoresPerPage = 18;

        // Contest specific data
        public int ContestId { get; set; }

        // Other players specific data
        public int UserPlaceIdx { get { return m_userPlaceIdx; } }
        private int m_userPlaceIdx;
        public int NumScores { get { return m_numScores; } }
        private int m_numScores;
        /// <summary>
        /// Ceiling division: 40 scores gives 40 / 18 = 2 with remainder 4, so 3 pages; 36 gives
        /// exactly 2. With 0 scores there are 0 pages, so GetLBPage refuses every index until basic
        /// data has arrived.
        /// </summary>
        public int NumPages
        {
            get
            {
                var pages = m_numScores / c_scoresPerPage;
                if (m_numScores % c_scoresPerPage > 0)
                {
                    pages++;
                }
                return pages;
            }
        }
        /// <summary>
        /// Same ceiling division for a caller's page size. scoresPerPage must be above zero because
        /// it is the divisor.
        /// </summary>
        public int GetNumPagesForScoresAmount(int scoresPerPage)
        {
            int pages = m_numScores / scoresPerPage;
            if (m_numScores % scoresPerPage > 0)
            {
                pages++;
            }
            return pages;
        }

        // LB pages cache
        private List<LBPage> m_pages = new List<LBPage>(1);
        /// <summary>
        /// Starting far in the past forces the first GetLBBasicData call to fetch.
        /// </summary>
        private float m_basicDataRefreshTime = -1000;
        /// <summary>
        /// The user score the cached place was computed for. A different score forces a fetch even
        /// inside the 120 s window.
        /// </summary>
        private int m_refreshedWithUserScore = 0;

        // Other vars
        private Listner m_listner;

        // Request
        private ServerGetNumLBScoresAndPlaceRequest m_request;

        public ContestLB(int contestID)
        {
            ContestId = contestID;
        }

        // Access
        public bool CanBeRemoved()
        {
            // Removable only when neither this contest's basic-data request nor any page's request
            // is in flight.
            var canBeRemoved = (m_request == null);
            for (int i = 0; i < m_pages.Count; i++)
            {
                canBeRemoved &= m_pages[i].CanBeRemoved();
            }
            return canBeRemoved;
        }

        // Listner handling
        public void RemoveListner()
        {
            // This drops waiting listeners on the contest and all its pages. In-flight requests
            // still complete, and on error they are returned to the pool instead of retried.
            m_listner = null;
            for (int i = 0; i < m_pages.Count; i++)
            {
                m_pages[i].RemoveListner();
            }
        }

        // LB page data
        public bool HasCachedLBData(int pageIdx)
        {
            // Asking creates an empty page entry if none exists, so this check also grows the page
            // cache.
            LBPage page = GetPageOrCreate(pageIdx);
            return page.HasCachedData();
        }
        /// <summary>
        /// Returns false and does nothing while a basic-data request is in flight or when the index
        /// is at or past NumPages. With 3 pages, index 3 is rejected. True means the listener will
        /// be answered, immediately if the page is cached.
        /// </summary>
        public bool GetLBPage(int pageIdx, Listner listner)
        {
            if (m_request != null)
            {
                return false;
            }
            if (pageIdx >= NumPages)
            {
                return false;
            }

            LBPage page = GetPageOrCreate(pageIdx);
            page.GetLBData(listner, ContestId, c_scoresPerPage);
            return true;
        }
        /// <summary>
        /// Linear search by page index; a missing page is appended and returned, so the result is
        /// never null.
        /// </summary>
        private LBPage GetPageOrCreate(int pageIdx)
        {
            for (int i = 0; i < m_pages.Count; i++)
            {
                if (m_pages[i].PageIdx == pageIdx)
                {
                    return m_pages[i];
                }
            }

            LBPage newPage = new LBPage(pageIdx);
            m_pages.Add(newPage);
            return newPage;
        }

        // Basic ranking data
        public void GetLBBasicData(Listner listner, int userScore)
        {
            // A cache hit needs both an age under 120 s and the same user score. With data loaded
            // at 50 s for score 300, a call at 100 s with 300 answers at once, while a call with
            // 350 fetches again.
            if (Time.realtimeSinceStartup - m_basicDataRefreshTime < 120f && m_refreshedWithUserScore == userScore)
            {
                listner.OnNumScoresAndUserPlaceLoaded(this);
                return;
            }
            // When a request is already in flight, the new listener waits for that request's
            // result instead of sending another.
            m_listner = listner;
            if (m_request != null)
            {
                return;
            }

            // The score is recorded before sending, so later cache checks compare against the
            // score the place was requested for.
            m_refreshedWithUserScore = userScore;
            m_request = ServerDataCacher.Singleton.LeaderboardHandler.GetRequestForLBBasicDataFromPool();
            m_request.SendScoresRequest(ContestId, userScore, this);
        }

        // ServerGetNumLBScoresAndPlaceRequest.Listner implementation
        public void OnNumScoresAndUserPlaceRecieved(int userPlaceIdx, int numScores)
        {
            // Stores the result and starts the 120 s window, then returns the request to the pool
            // before calling the listener, for the same reentrancy reason as the page callback.
            m_userPlaceIdx = userPlaceIdx;
            m_numScores = numScores;
            m_basicDataRefreshTime = Time.realtimeSinceStartup;
            ServerDataCacher.Singleton.LeaderboardHandler.ReturnRequestForLBBasicDataToPool(m_request);
            m_request = null;

            if (m_listner != null)
            {
                Listner listner = m_listner;
                m_listner = null;
                listner.OnNumScoresAndUserPlaceLoaded(this);
            }
        }
        public void OnScoresAndUserPlaceRecieveError()
        {
            // Same pattern as the page error path: with no listener the request is returned to the
            // pool, otherwise it is resent after a delay.
            if (m_listner == null)
            {
                ServerDataCacher.Singleton.LeaderboardHandler.ReturnRequestForLBBasicDataToPool(m_request);
                m_request = null;
                return;
            }
            m_request.ResendDelayed(2);
        }
    }

    // Listner interface
    public interface Listner
    {
        void OnPageLoaded(LBPage page);
        void OnNumScoresAndUserPlaceLoaded(ContestLB contest);
    }
    /// <summary>
    /// Removes cached contests that are absent from the new list, but only when nothing is in
    /// flight for them; the rest stay and are checked again on the next call. The i-- after
    /// RemoveAt keeps the loop on the element that moved into the freed slot. Contests in the new
    /// list are not added here; GetContest creates them when first asked.
    /// </summary>
    public void OnContestsListChanged(List<CachedContestBasicData> contests)
    {
        for(int i = 0; i < m_contests.Count; i++)
        {
            bool contestExists = false;
            for(int j = 0; j < contests.Count; j++)
            {
                if (m_contests[i].ContestId == contests[j].ContestID)
                {
                    contestExists = true;
                    break;
                }
            }
            if (!contestExists && m_contests[i].CanBeRemoved())
            {
                m_contests.RemoveAt(i);
                i--;
                continue;
            }
        }
    }
    /// <summary>
    /// Never returns null: an unknown id gets a new, empty ContestLB (0 pages) that is cached for
    /// later calls.
    /// </summary>
    public ContestLB GetContest(int contestID)
    {
        for (int i = 0; i < m_contests.Count; i++)
        {
            if (m_contests[i].ContestId == contestID)
            {
                return m_contests[i];
            }
        }

        // No data should request it...
        ContestLB contest = new ContestLB(contestID);
        m_contests.Add(contest);
        return contest;
    }

    // Accessors to request pools
    public ServerGetLBPageRequest GetRequestForLBPageFromPool()
    {
        // Takes the first pooled request, or instantiates a new one parented under the requests
        // transform when the pool is empty.
        ServerGetLBPageRequest request = null;
        if (m_getLBRequestPool.Count > 0)
        {
            request = m_getLBRequestPool[0];
            m_getLBRequestPool.RemoveAt(0);
        }
        else
        {
            request = GameObject.Instantiate(m_getLBRequestPrefab);
            request.transform.parent = m_requestsParent;
        }
        return request;
    }
    public void ReturnRequestForLBPageToPool(ServerGetLBPageRequest request)
    {
        // Nothing checks for duplicates; each request should be returned exactly once, by the page
        // or contest that borrowed it.
        m_getLBRequestPool.Add(request);
    }
    public ServerGetNumLBScoresAndPlaceRequest GetRequestForLBBasicDataFromPool()
    {
        ServerGetNumLBScoresAndPlaceRequest request = null;
        // Same pooling scheme as the page requests, but for basic-data requests.
        if (m_getLBBasicDataPool.Count > 0)
        {
            request = m_getLBBasicDataPool[0];
            m_getLBBasicDataPool.RemoveAt(0);
        }
        else
        {
            request = GameObject.Instantiate(m_getLBBasicDataPrefab);
            request.transform.parent = m_requestsParent;
        }
        return request;
    }
    public void ReturnRequestForLBBasicDataToPool(ServerGetNumLBScoresAndPlaceRequest request)
    {
        m_getLBBasicDataPool.Add(request);
    }

    // Special user data
    public void OnNewUserRankingDataRecieved(int userRankingScore, int userRankingPlace)
    {
        // Saving before Resave lets the constructor restore these values on the next run.
        GameSaveManager.Singleton.SetInt("ranking_place", userRankingPlace);
        GameSaveManager.Singleton.SetInt("ranking_score", userRankingScore);

        UserRankingPlace = userRankingPlace;
        UserRankingScore = userRankingScore;

		GameSaveManager.Singleton.Resave();
	}
}
