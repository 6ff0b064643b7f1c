/*
 * Holds contest data parsed from a downloaded contests file, and a singleton that owns handlers
 * for contest basics, scores, rewards and leaderboards. The file's bytes are split into a
 * length-prefixed key and a remaining block, both passed to AESEncryption. The resulting text is
 * split on '^' into lines, which CachedContestBasicData.LoadFromContestFile reads in order. Text
 * fields carry inline markers: "||key||" for localized text, "&&…&&" for a powerup count or logo
 * name, and "**n**" for a lesser powerup count. Each marker pair is removed from the string once
 * read. The basic-data handler moves contests between its pending and active lists by UTC time and
 * refreshes listeners every ten seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Text;


/// <summary>
/// One contest as read from the contests file; its fields are filled only by LoadFromContestFile.
/// </summary>
public class CachedContestBasicData {
    public int ContestID { get; set; }

    public DateTime StartDate { get; set; }
    public DateTime FinishDate { get; set; }

    public string LocalizedContestName { get; set; }
    public int AllowedAttempts { get; set; }
    public int Seed { get; set; }


    /// <summary>
    /// One entry per place range, in file order.
    /// </summary>
    public CachedContestBasicData.Reward[] Rewards { get; set; }

    public int Difficulty { get; set; }

    public string Locations { get; set; }
    public string Industries { get; set; }

    /// <summary>
    /// Raw extra-info line; the logo and localization tokens are removed from it in place as they
    /// are parsed.
    /// </summary>
    private string extraInfo = string.Empty;
    public string LocalizedExtraInfo { get; set; }

    public string LogoFileName { get; set; }


    public class Reward {
        public int placeFrom;
        public int placeTo = 1;
        public int numPowerups;
        public int numLesserPowerups = 0;
        public string localizedRewardText = string.Empty;

        /// <summary>
        /// Reads the number between the first two "&amp;&amp;" markers and removes the whole token
        /// from the text. Example: "Win &amp;&amp;3&amp;&amp; boosts" returns 3 and leaves "Win
        /// boosts". Returns 0 and leaves the text unchanged when there is no pair; int.Parse throws
        /// if the content is not a number.
        /// </summary>
        public static int ParseNumPowerups(ref string rewardText) {
            int idxStart = rewardText.IndexOf("&&");
            if(idxStart < 0 || idxStart >= rewardText.Length) {
                return 0;
            }
            int idxEnd = rewardText.IndexOf("&&", idxStart + 2);
            if(idxEnd < 0 || idxEnd >= rewardText.Length) {
                return 0;
            }

            string result = rewardText.Substring(idxStart + 2, idxEnd - (idxStart + 2));
            rewardText = rewardText.Remove(idxStart, idxEnd + 2 - idxStart);

            return int.Parse(result);
        }

        /// <summary>
        /// Same scheme as ParseNumPowerups, using "**" markers.
        /// </summary>
        public static int ParseNumLesserPowerups(ref string rewardText) {
            int idxStart = rewardText.IndexOf("**");
            if(idxStart < 0 || idxStart >= rewardText.Length) {
                return 0;
            }
            int idxEnd = rewardText.IndexOf("**", idxStart + 2);
            if(idxEnd < 0 || idxEnd >= rewardText.Length) {
                return 0;
            }

            string result = rewardText.Substring(idxStart + 2, idxEnd - (idxStart + 2));
            rewardText = rewardText.Remove(idxStart, idxEnd + 2 - idxStart);

            return int.Parse(result);
        }
    }

    /// <summary>
    /// Reads lines in a fixed order: id, name, start, finish, seed, attempts, locations,
    /// industries, extra info, reward count, then three lines per reward. Returns the index of the
    /// next unread line so callers can chain contests. Example: two rewards use 10 + 6 = 16 lines.
    /// </summary>
    public int LoadFromContestFile(string[] fileLines, int startLine) {
        ContestID = int.Parse(fileLines[startLine++]);

        LocalizedContestName = GetLocalizedContestString(ref fileLines[startLine++]);

        // The invariant culture keeps date parsing independent of the device locale.
        StartDate = DateTime.Parse(fileLines[startLine++], CultureInfo.InvariantCulture, DateTimeStyles.None);
        FinishDate = DateTime.Parse(fileLines[startLine++], CultureInfo.InvariantCulture, DateTimeStyles.None);

        Seed = int.Parse(fileLines[startLine++]);
        AllowedAttempts = int.Parse(fileLines[startLine++]);

        Locations =  fileLines[startLine++];
        Industries =  fileLines[startLine++];

        extraInfo = fileLines[startLine++];

        // The logo token is taken out first, so the localization lookup then finds the "||" pair
        // in what remains.
        LogoFileName = ParseLogoFileName(ref extraInfo);
        LocalizedExtraInfo = GetLocalizedContestString(ref extraInfo);

        int numRewards = int.Parse(fileLines[startLine++]);
        Rewards = new CachedContestBasicData.Reward[numRewards];
        for(int i = 0; i < numRewards; ++i) {
            Rewards[i] = new CachedContestBasicData.Reward();
            Rewards[i].placeFrom = int.Parse(fileLines[startLine++]);
            Rewards[i].placeTo = int.Parse(fileLines[startLine++]);
            string rewardText = fileLines[startLine++];
            // Each parser strips its own token before the next runs, leaving the localization
            // token for last.
            Rewards[i].numPowerups = Reward.ParseNumPowerups(ref rewardText);
            Rewards[i].numLesserPowerups = Reward.ParseNumLesserPowerups(ref rewardText);
            Rewards[i].localizedRewardText = GetLocalizedContestString(ref rewardText);
        }

        return startLine;
    }

    /// <summary>
    /// Returns the text between the first two "&amp;&amp;" markers, or empty when the pair is
    /// missing. It also removes the token and a line break right after it. Example:
    /// "&amp;&amp;logo.png&amp;&amp;\nText" returns "logo.png" and leaves "Text".
    /// </summary>
    public static string ParseLogoFileName(ref string extraInfo) {
        if(extraInfo.Length == 0) {
            return string.Empty;
        }

        int idx1 = extraInfo.IndexOf("&&");
        if(idx1 < 0 || idx1 >= extraInfo.Length) {
            return string.Empty;
        }
        int idx2 = extraInfo.IndexOf("&&", idx1 + 2);
        if(idx2 < 0 || idx2 >= extraInfo.Length) {
            return string.Empty;
        }
        string result = extraInfo.Substring(idx1 + 2, idx2 - (idx1 + 2));
        
        // Remove the entire token from the contest info string
        if(extraInfo.Length > idx2 + 2) {
            if(extraInfo[idx2+2] == '\n') {
                // Widening idx2 extends the later Remove by one character for '\n'; for '\r' it
                // widens by two, covering a "\r\n" pair.
                idx2++;
            } else if (extraInfo[idx2 + 2] == '\r') {
                idx2 += 2;
            }
        }

        extraInfo = extraInfo.Remove(idx1, idx2 + 2 - idx1);

        return result;
    }

    /// <summary>
    /// Without a "||" pair the string is returned unchanged and unlocalized. Otherwise the text
    /// between the markers is looked up as a key in LocalizationSystem, and the token is removed
    /// from the ref string; any text outside the token stays in it.
    /// </summary>
    public static string GetLocalizedContestString(ref string extraInfo) {
        if(extraInfo.Length == 0) {
            return string.Empty;
        }

        int idx1 = extraInfo.IndexOf("||");
        if(idx1 < 0 || idx1 >= extraInfo.Length) {
            return extraInfo;
        }
        int idx2 = extraInfo.IndexOf("||", idx1 + 2);
        if(idx2 < 0 || idx2 >= extraInfo.Length) {
            return extraInfo;
        }
        string result = extraInfo.Substring(idx1 + 2, idx2 - (idx1 + 2));

        // Remove the entire token from the contest info string
        if(extraInfo.Length > idx2 + 2) {
            if(extraInfo[idx2+2] == '\n') {
                idx2++;
            } else if (extraInfo[idx2 + 2] == '\r') {
                idx2 += 2;
            }
        }
        

        extraInfo = extraInfo.Remove(idx1, idx2 + 2 - idx1);

        return LocalizationSystem.m_Singleton.GetLocalizedString(result);
    }
}

/// <summary>
/// Data record for a contest reward; nothing in this file fills it.
/// </summary>
public class CachedContestRewardData {
    public int ContestID { get; set; }
    public DateTime ExpirationDate { get; set; }

    public int Place { get; set; }
    public int Score { get; set; }

    public string LocalizedContestName { get; set; }
    public string LocalizedRewardDesc { get; set; }
    public int RewardIdx { get; set; }
    public string LocalizedExtraInfo { get; set; }

    public string LogoPath { get; set; }
    public int NumPowerups { get; set; }
    public int NumLesserPowerups { get; set; }
}

public class CachedContestScoresData {
    public CachedContestScoresData() {
    }

    /// <summary>
    /// Starts a contest entry with zero score and zero attempts.
    /// </summary>
    public CachedContestScoresData(int contestId) {
        ContestID = contestId;
        HighestScore = 0;
        AttemptsMade = 0;
    }

    public int ContestID { get; set; }

    public int HighestScore { get; set; }

    public int AttemptsMade { get; set; }
}

public class ServerDataCacher : MonoBehaviour {
    public ServerContestBasicDataRequest m_basicDataRequestPrefab;
    public ServerContestAttemptRequest m_attemptRequestPrefab;
    public ServerContestsImproveScoreRequest m_improveScoreRequestPrefab;
    public ServerContestsScoreRequest m_scoresDataRequestPrefab;
    public ServerRewardsRequest m_rewardsRequestPrefab;
    public ServerCollectRewardRequest m_collectRewardRequestPrefab;

    public ServerGetLBPageRequest m_getLBPageRequestPrefab;
    public ServerGetNumLBScoresAndPlaceRequest m_numLBScoresAndPlaceRequestPrefab;

    private ServerDataCacherBasicDataHandler m_basicContestDataHandler;
    private ServerDataCacherCurrentScoresHandler m_scoresDataHandler;
    private ServerDataCacherRewardsHandler m_rewardsDataHandler;
    private ServerDataCacherLeaderboardsHandler m_leaderboardHandler;

    private static ServerDataCacher m_Singleton = null;
    private static bool s_CreatingInstance = false;

    /// <summary>
    /// "?" means no name is set; UserHasName compares against it, so a user actually named "?"
    /// reads as unnamed.
    /// </summary>
    private string m_userName = "?";


    public ServerDataCacherBasicDataHandler BasicContestDataHandler { get { return m_basicContestDataHandler; } }
    public ServerDataCacherCurrentScoresHandler ScoresDataHandler { get { return m_scoresDataHandler; } }
    public ServerDataCacherRewardsHandler RewardsDataHandler { get { return m_rewardsDataHandler; } }
    public ServerDataCacherLeaderboardsHandler LeaderboardHandler { get { return m_leaderboardHandler; } }


    public bool UserHasName { get { return !m_userName.Equals("?"); } }
    public string UserName { get { return m_userName; } }

    /// <summary>
    /// Same lazy pattern as the other managers: the flag lets Awake keep this instance, and
    /// Initialize runs after assignment.
    /// </summary>
    public static ServerDataCacher Singleton {
        get {
            if(m_Singleton == null) {
                s_CreatingInstance = true;
                GameObject go = (GameObject) Instantiate(Resources.Load("ServerDataCacher"));
                m_Singleton = (ServerDataCacher) go.GetComponent(typeof(ServerDataCacher));
                s_CreatingInstance = false;

                m_Singleton.Initialize();
            }

            return m_Singleton;
        }
    }

    void Awake() {
        if(!s_CreatingInstance && m_Singleton != this) {
            Destroy(gameObject);
            return;
        }
    }

    void Initialize() {
        DontDestroyOnLoad(gameObject);

        // Only the basic-data request is instantiated here and parented under this object; the
        // other handlers receive the transform and their prefabs.
        ServerContestBasicDataRequest basicDataReq = Instantiate(m_basicDataRequestPrefab) as ServerContestBasicDataRequest;
        basicDataReq.transform.parent = transform;
        m_basicContestDataHandler = new ServerDataCacherBasicDataHandler(basicDataReq);

        m_scoresDataHandler = new ServerDataCacherCurrentScoresHandler(transform, m_scoresDataRequestPrefab, m_attemptRequestPrefab, m_improveScoreRequestPrefab);
        m_rewardsDataHandler = new ServerDataCacherRewardsHandler(transform, m_rewardsRequestPrefab, m_collectRewardRequestPrefab);
        m_leaderboardHandler = new ServerDataCacherLeaderboardsHandler(transform, m_getLBPageRequestPrefab, m_numLBScoresAndPlaceRequestPrefab);

        // Falls back to the "?" sentinel when no name has been saved.
        m_userName = GameSaveManager.Singleton.GetString("user_name", "?");
    }

    void Start() {
    }
	
    // Update is called once per frame
    void Update() {
        // Only these three handlers are ticked each frame; the leaderboard handler is not updated
        // here.
        m_basicContestDataHandler.Update();
        m_scoresDataHandler.Update();
        m_rewardsDataHandler.Update();
    }

    void OnDrawGizmos() {
        if(!Application.isPlaying) {
            DestroyImmediate(gameObject);
        }
    }

    public void OnSynchronizedWithServer(int numPendingRewards) {
        m_rewardsDataHandler.OnSynchronizedWithServer(numPendingRewards);
    }

    /// <summary>
    /// Saves and flushes at once, so the name survives even if nothing else triggers a save.
    /// </summary>
    public void CacheUserName(string newUserName) {
        m_userName = newUserName;

        GameSaveManager.Singleton.SetString("user_name", newUserName);
        GameSaveManager.Singleton.Resave();
    }
}

public class ServerDataCacherBasicDataHandler {
    private enum State {
        Refreshing,
        Idle
    }

    public interface Listner {
        void OnBasicDataRefreshStarted();
        void OnBasicDataRefreshFailed();
        void OnNewDataRecieved(List<CachedContestBasicData> data);
    }

    /// <summary>
    /// A time in Time.realtimeSinceStartup seconds, so scaling or pausing game time does not change
    /// it.
    /// </summary>
    private float m_nextRefreshTime = 0f;
    private const float c_refreshInterval = 10f;

    private State m_state = State.Idle;

    /// <summary>
    /// Holds contests whose start has passed and whose finish has not.
    /// </summary>
    private List<CachedContestBasicData> m_activeContestsData = new List<CachedContestBasicData>(10);
    /// <summary>
    /// Every contest parsed from the file lands here first and is promoted later by
    /// UpdateActiveContestsList.
    /// </summary>
    private List<CachedContestBasicData> m_toBeStartedContestsData = new List<CachedContestBasicData>(10);

    private List<Listner> m_listners = new List<Listner>(5);

    public ServerDataCacherBasicDataHandler(ServerContestBasicDataRequest requestToUse) {
    }

    public float NextRefreshTime { get { return m_nextRefreshTime; } }

    public void AddListner(Listner listner) {
        m_listners.Add(listner);
        // Each new listener moves the next refresh to half a second from now, even if one was
        // scheduled later.
        m_nextRefreshTime = Time.realtimeSinceStartup + 0.5f;
    }

    public void RemoveListner(Listner listner) {
        m_listners.Remove(listner);
    }

    public List<CachedContestBasicData> GetActiveContests() {
        UpdateActiveContestsList();
        return m_activeContestsData;
    }

    /// <summary>
    /// Refreshes the lists first, so a contest that has just finished returns null.
    /// </summary>
    public CachedContestBasicData GetContestWithId(int contestId) {
        UpdateActiveContestsList();

        for(int i = 0; i < m_activeContestsData.Count; ++i) {
            if(m_activeContestsData[i].ContestID == contestId) {
                return m_activeContestsData[i];
            }
        }

        return null;
    }

    private bool UpdateActiveContestsList() {
        // Dates parsed from the file are compared as raw values against UTC now, so the file's
        // times are treated as UTC.
        DateTime currTime = DateTime.Now.ToUniversalTime();

        bool changed = false;
        for(int i = 0; i < m_activeContestsData.Count; ++i) {
            if(currTime > m_activeContestsData[i].FinishDate) {
                changed = true;
                m_activeContestsData.RemoveAt(i);
                // Stepping back after RemoveAt keeps the loop on the element that shifted into
                // slot i.
                i--;
            }
        }

        for(int i = 0; i < m_toBeStartedContestsData.Count; ++i) {
            if(currTime > m_toBeStartedContestsData[i].StartDate) {
                changed = true;
                // A pending contest whose finish has also passed is dropped rather than made
                // active.
                if(currTime <= m_toBeStartedContestsData[i].FinishDate) {
                    m_activeContestsData.Add(m_toBeStartedContestsData[i]);
                }
                m_toBeStartedContestsData.RemoveAt(i);
                i--;
            }
        }

        if(changed) {
            // The leaderboard handler is told about the new active list only when something moved.
            ServerDataCacher.Singleton.LeaderboardHandler.OnContestsListChanged(m_activeContestsData);
        }

        return changed;
    }

    /// <summary>
    /// State machine: while Idle with listeners, the refresh time passing calls RefreshData, which
    /// switches to Refreshing. The next frame, UpdateDataRefreshing delivers the data and returns
    /// to Idle. With no listeners, nothing refreshes.
    /// </summary>
    public void Update() {
        if(m_state == State.Refreshing) {
            UpdateDataRefreshing();
            return;
        }

        if(m_listners.Count == 0) {
            return;
        }

        if(Time.realtimeSinceStartup > m_nextRefreshTime) {
            RefreshData();
        }
    }

    private void UpdateDataRefreshing() {
        UpdateActiveContestsList();
        // Notifies the leaderboard handler on every refresh, whether or not the list changed.
        ServerDataCacher.Singleton.LeaderboardHandler.OnContestsListChanged(m_activeContestsData);

        for(int i = 0; i < m_listners.Count; ++i) {
            // Listeners receive the handler's own list object, not a copy.
            m_listners[i].OnNewDataRecieved(m_activeContestsData);
        }
        m_state = State.Idle;
        m_nextRefreshTime = Time.realtimeSinceStartup + c_refreshInterval;
    }


    private void RefreshData() {
        m_state = State.Refreshing;
        for(int i = 0; i < m_listners.Count; ++i) {
            m_listners[i].OnBasicDataRefreshStarted();
        }
    }

    public void OnContestsFileSynchronized() {
        // Uri.LocalPath turns the persistent-data path into a file-system path.
        string path = new Uri(GetContestsFilePath()).LocalPath;
        byte[] xb = System.IO.File.ReadAllBytes(path);

        // Layout: byte 0 holds a length L, bytes 1 to L fill key, and every remaining byte fills
        // iv. Example: a 100-byte file starting with 16 gives a 16-byte key and an 83-byte iv.
        byte[] key = new byte[xb[0]];
        for(int i = 0; i < key.Length; ++i) {
            key[i] = xb[i+1];
        }

        int r = 1 + key.Length;
        byte[] iv = new byte[xb.Length - key.Length - 1];
        for(int i = 0; i < iv.Length; ++i) {
            iv[i] = xb[r+i];
        }

        AESEncryption a = new AESEncryption();
        string decriptedString = a.DecryptStringFromBytesAES(iv, key);

        string[] lines = decriptedString.Split(new char[]{'^'});

        int numContests = int.Parse(lines[0]);
        // Both lists are replaced. All contests go to the pending list and move to active on the
        // next UpdateActiveContestsList call.
        m_toBeStartedContestsData.Clear();
        m_toBeStartedContestsData.Capacity = numContests;
        m_activeContestsData.Clear();
        m_activeContestsData.Capacity = numContests;
        int idx = 1;
        for(int i = 0; i < numContests; ++i) {
            CachedContestBasicData contestData = new CachedContestBasicData();
            // idx carries the next unread line from one contest to the next.
            idx = contestData.LoadFromContestFile(lines, idx);

            m_toBeStartedContestsData.Add(contestData);
        }
    }

    public static string GetContestsFilePath() {
        // Fixed file name under Application.persistentDataPath, the location
        // OnContestsFileSynchronized reads from.
        return Application.persistentDataPath + "/GameContests.xml";
    }
}
