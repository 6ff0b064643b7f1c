// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers the game's
// requests. A request is dispatched by its path (the part after the server's address) to the
// handler registered for it in m_handlers; the query holds its values. A refused request gets
// status 409 and the reason's text id as its body.
//
// The contests come from its data file (Contests.json, built in); the players' names, attempts,
// scores and collected prizes are kept in memory, and every answer is computed from them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer
{
    /// <summary>A request the server refuses, with the reason's text id.</summary>
    class Refusal : Exception
    {
        public Refusal(string errorId) : base(errorId) { }
    }

    class Reward
    {
        public int From, To;
        public string Text;
    }

    /// <summary>
    /// A contest of the data file. A repeating one runs in rounds, each a contest of its own with
    /// the id Id * 1000 + round.
    /// </summary>
    class ContestData
    {
        public int Id, StartMinutes, Minutes, RepeatMinutes, Seed, Attempts, RewardDays;
        public string Name, Locations, Industries, ExtraInfo;
        public Reward[] Rewards;
        public KeyValuePair<string, int>[] Scores;
    }

    class Contest
    {
        public int Id, Seed;
        public DateTime Start, Finish;
        public ContestData Data;
    }

    class Entry
    {
        public string User;
        public int Attempts, Score;
        public long ScoreOrder = -1;
    }

    const string c_timeFormat = "yyyy-MM-dd HH:mm:ss";
    static readonly byte[] s_iv = new byte[16];

    readonly Dictionary<string, Func<NameValueCollection, object>> m_handlers = new Dictionary<string, Func<NameValueCollection, object>>();
    readonly object m_lock = new object();
    readonly DateTime m_startTime = DateTime.UtcNow;
    readonly List<ContestData> m_contests = new List<ContestData>();
    readonly string[] m_message;
    readonly Dictionary<string, string> m_names = new Dictionary<string, string>();
    readonly Dictionary<int, Dictionary<string, Entry>> m_entries = new Dictionary<int, Dictionary<string, Entry>>();
    readonly HashSet<string> m_collected = new HashSet<string>();
    long m_scoreOrder;
    HttpListener m_listener;
    Thread m_thread;

    /// <summary>The server's clock (UTC); tests may move it.</summary>
    public Func<DateTime> Now = () => DateTime.UtcNow;

    public GameServer()
    {
        using (JsonDocument doc = JsonDocument.Parse(ReadData("Contests.json")))
        {
            foreach (JsonElement c in doc.RootElement.GetProperty("contests").EnumerateArray())
                m_contests.Add(new ContestData
                {
                    Id = c.GetProperty("id").GetInt32(),
                    Name = c.GetProperty("name").GetString(),
                    StartMinutes = c.GetProperty("startMinutes").GetInt32(),
                    Minutes = c.GetProperty("minutes").GetInt32(),
                    RepeatMinutes = c.TryGetProperty("repeatMinutes", out JsonElement r) ? r.GetInt32() : 0,
                    Seed = c.GetProperty("seed").GetInt32(),
                    Attempts = c.GetProperty("attempts").GetInt32(),
                    Locations = c.GetProperty("locations").GetString(),
                    Industries = c.GetProperty("industries").GetString(),
                    ExtraInfo = c.GetProperty("extraInfo").GetString(),
                    RewardDays = c.GetProperty("rewardDays").GetInt32(),
                    Rewards = c.GetProperty("rewards").EnumerateArray().Select(w => new Reward { From = w[0].GetInt32(), To = w[1].GetInt32(), Text = w[2].GetString() }).ToArray(),
                    Scores = c.GetProperty("scores").EnumerateArray().Select(s => new KeyValuePair<string, int>(s[0].GetString(), s[1].GetInt32())).ToArray(),
                });
            JsonElement m = doc.RootElement.GetProperty("message");
            m_message = new[] { m.GetProperty("version").GetInt32().ToString(CultureInfo.InvariantCulture), m.GetProperty("mode").GetString(), m.GetProperty("header").GetString(), m.GetProperty("text").GetString() };
        }

        // The current UTC time, in the round-trip form ("2024-05-01T12:00:00.0000000Z").
        m_handlers["time"] = q => Now().ToString("o", CultureInfo.InvariantCulture);
        m_handlers["sync"] = q => Rewards(q["user"]).Count + "\n" + Convert.ToBase64String(ContestsFile());
        m_handlers["name"] = q => SetName(q["user"], q["name"]);
        m_handlers["scores"] = q => Lines(m_entries.Where(e => e.Value.ContainsKey(q["user"])).Select(e => e.Key + "\t" + e.Value[q["user"]].Score + "\t" + e.Value[q["user"]].Attempts));
        m_handlers["attempt"] = q => Attempt(q["user"], Int(q, "contest")).ToString(CultureInfo.InvariantCulture);
        m_handlers["score"] = q => ImproveScore(q["user"], Int(q, "contest"), Int(q, "score")).ToString(CultureInfo.InvariantCulture);
        m_handlers["lbplace"] = q => PlaceAndCount(q["user"], Int(q, "contest"), Int(q, "score"));
        m_handlers["lbpage"] = q => Lines(Leaderboard(Int(q, "contest")).Skip(Int(q, "page") * Int(q, "count")).Take(Int(q, "count")).Select(e => e.Score + "\t" + NameOf(e.User)));
        m_handlers["rewards"] = q => Lines(Rewards(q["user"]));
        m_handlers["collect"] = q => Collect(q["user"], Int(q, "contest"), Int(q, "reward"));
        m_handlers["message"] = q => string.Join("\n", m_message);
    }

    public void Start(int port)
    {
        m_listener = new HttpListener();
        m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        m_listener.Start();
        m_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
        m_thread.Start();
    }

    public void Stop()
    {
        m_listener.Close();
        m_thread.Join();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = m_listener.GetContext();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }
            Answer(context);
        }
    }

    void Answer(HttpListenerContext context)
    {
        Func<NameValueCollection, object> handler;
        string path = context.Request.Url.AbsolutePath.Trim('/');
        object answer = null;
        if (m_handlers.TryGetValue(path, out handler))
        {
            try
            {
                lock (m_lock)
                    answer = handler(context.Request.QueryString);
            }
            catch (Refusal r)
            {
                context.Response.StatusCode = 409;
                answer = r.Message;
            }
        }
        else if (path.StartsWith("logos/"))
        {
            answer = DataExists(path) ? ReadData(path) : null;
        }
        if (answer == null)
        {
            context.Response.StatusCode = 404;
        }
        else
        {
            byte[] body = answer as byte[] ?? Encoding.UTF8.GetBytes((string)answer);
            context.Response.ContentType = answer is byte[] ? "application/octet-stream" : "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
        context.Response.Close();
    }

    static int Int(NameValueCollection q, string key)
    {
        return int.Parse(q[key], CultureInfo.InvariantCulture);
    }

    static string Lines(IEnumerable<string> lines)
    {
        return string.Join("\n", lines);
    }

    static string DataName(string path)
    {
        return "GameServer.Data." + path.Replace('/', '.');
    }

    static bool DataExists(string path)
    {
        return typeof(GameServer).Assembly.GetManifestResourceNames().Contains(DataName(path));
    }

    static byte[] ReadData(string path)
    {
        using (Stream s = typeof(GameServer).Assembly.GetManifestResourceStream(DataName(path)))
        using (MemoryStream m = new MemoryStream())
        {
            s.CopyTo(m);
            return m.ToArray();
        }
    }

    // Contests and their rounds

    Contest Round(ContestData data, int round)
    {
        DateTime start = m_startTime.AddMinutes(data.StartMinutes + round * data.RepeatMinutes);
        return new Contest
        {
            Id = data.RepeatMinutes > 0 ? data.Id * 1000 + round : data.Id,
            Seed = data.Seed + round,
            Start = start,
            Finish = start.AddMinutes(data.Minutes),
            Data = data,
        };
    }

    Contest FindContest(int id)
    {
        foreach (ContestData data in m_contests)
        {
            if (data.RepeatMinutes == 0 && data.Id == id)
                return Round(data, 0);
            if (data.RepeatMinutes > 0 && id / 1000 == data.Id)
                return Round(data, id % 1000);
        }
        return null;
    }

    /// <summary>Contests not finished yet: a repeating one's current round and the next.</summary>
    IEnumerable<Contest> ComingContests()
    {
        DateTime now = Now();
        foreach (ContestData data in m_contests)
        {
            if (data.RepeatMinutes == 0)
            {
                Contest c = Round(data, 0);
                if (now < c.Finish)
                    yield return c;
                continue;
            }
            int current = Math.Max(0, (int)Math.Floor((now - m_startTime).TotalMinutes - data.StartMinutes) / data.RepeatMinutes);
            yield return Round(data, current);
            yield return Round(data, current + 1);
        }
    }

    /// <summary>
    /// The contests file: the contests' fields '^' separated, encrypted with AES (CBC, PKCS7) under
    /// a new key and a zero IV; the file is the key's length (a byte), the key, then the cipher text.
    /// </summary>
    byte[] ContestsFile()
    {
        List<string> fields = new List<string>();
        List<Contest> contests = ComingContests().ToList();
        fields.Add(contests.Count.ToString(CultureInfo.InvariantCulture));
        foreach (Contest c in contests)
        {
            fields.AddRange(new[] { c.Id.ToString(CultureInfo.InvariantCulture), c.Data.Name, c.Start.ToString(c_timeFormat, CultureInfo.InvariantCulture),
                c.Finish.ToString(c_timeFormat, CultureInfo.InvariantCulture), c.Seed.ToString(CultureInfo.InvariantCulture), c.Data.Attempts.ToString(CultureInfo.InvariantCulture),
                c.Data.Locations, c.Data.Industries, c.Data.ExtraInfo, c.Data.Rewards.Length.ToString(CultureInfo.InvariantCulture) });
            foreach (Reward r in c.Data.Rewards)
                fields.AddRange(new[] { r.From.ToString(CultureInfo.InvariantCulture), r.To.ToString(CultureInfo.InvariantCulture), r.Text });
        }

        using (Aes aes = Aes.Create())
        {
            aes.GenerateKey();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(string.Join("^", fields)), s_iv, PaddingMode.PKCS7);
            byte[] file = new byte[1 + aes.Key.Length + cipher.Length];
            file[0] = (byte)aes.Key.Length;
            aes.Key.CopyTo(file, 1);
            cipher.CopyTo(file, 1 + aes.Key.Length);
            return file;
        }
    }

    // Players

    static string VisibleName(string fullName)
    {
        int suffix = fullName.LastIndexOf('#');
        return suffix < 0 ? fullName : fullName.Substring(0, suffix);
    }

    string NameOf(string user)
    {
        string name;
        return m_names.TryGetValue(user, out name) ? name : user;
    }

    /// <summary>A name (with its avatar suffix) is the player's unless another player shows it.</summary>
    string SetName(string user, string name)
    {
        foreach (KeyValuePair<string, string> other in m_names)
            if (other.Key != user && string.Equals(VisibleName(other.Value), VisibleName(name), StringComparison.OrdinalIgnoreCase))
                throw new Refusal("name_taken_id");
        foreach (ContestData data in m_contests)
            foreach (KeyValuePair<string, int> rival in data.Scores)
                if (string.Equals(VisibleName(rival.Key), VisibleName(name), StringComparison.OrdinalIgnoreCase))
                    throw new Refusal("name_taken_id");
        m_names[user] = name;
        return name;
    }

    // Attempts, scores and leaderboards

    Contest RunningContest(int contestId)
    {
        Contest c = FindContest(contestId);
        DateTime now = Now();
        if (c == null || now < c.Start || now >= c.Finish)
            throw new Refusal("contest_ended_id");
        return c;
    }

    /// <summary>The contest's entries, the data file's scores of other players among them.</summary>
    Dictionary<string, Entry> Entries(Contest c)
    {
        Dictionary<string, Entry> entries;
        if (!m_entries.TryGetValue(c.Id, out entries))
        {
            entries = new Dictionary<string, Entry>();
            foreach (KeyValuePair<string, int> rival in c.Data.Scores)
                entries[rival.Key] = new Entry { User = rival.Key, Attempts = 1, Score = rival.Value, ScoreOrder = m_scoreOrder++ };
            m_entries[c.Id] = entries;
        }
        return entries;
    }

    int Attempt(string user, int contestId)
    {
        Contest c = RunningContest(contestId);
        Dictionary<string, Entry> entries = Entries(c);
        Entry e;
        if (!entries.TryGetValue(user, out e))
            entries[user] = e = new Entry { User = user };
        if (e.Attempts >= c.Data.Attempts)
            throw new Refusal("no_attempts_left_id");
        return ++e.Attempts;
    }

    /// <summary>The best score is kept; a score needs an attempt made.</summary>
    int ImproveScore(string user, int contestId, int score)
    {
        Contest c = RunningContest(contestId);
        Entry e;
        if (!Entries(c).TryGetValue(user, out e) || e.Attempts == 0)
            throw new Refusal("no_attempt_id");
        if (score > e.Score)
        {
            e.Score = score;
            e.ScoreOrder = m_scoreOrder++;
        }
        return e.Score;
    }

    /// <summary>The scores sent, best first; of equal scores the one reached first.</summary>
    List<Entry> Leaderboard(int contestId)
    {
        Contest c = FindContest(contestId);
        if (c == null)
            return new List<Entry>();
        return Entries(c).Values.Where(e => e.ScoreOrder >= 0).OrderByDescending(e => e.Score).ThenBy(e => e.ScoreOrder).ToList();
    }

    /// <summary>The player's place (from 0) and the number of scores; a player without a score
    /// stands behind the better scores than the one given.</summary>
    string PlaceAndCount(string user, int contestId, int score)
    {
        List<Entry> lb = Leaderboard(contestId);
        int place = lb.FindIndex(e => e.User == user);
        if (place < 0)
            place = lb.Count(e => e.Score > score);
        return place + "\t" + lb.Count;
    }

    // Prizes

    /// <summary>
    /// The player's prizes not collected yet: for each finished contest whose prizes are still
    /// given, the reward whose places hold the player's place.
    /// </summary>
    List<string> Rewards(string user)
    {
        List<string> rewards = new List<string>();
        DateTime now = Now();
        foreach (int contestId in m_entries.Keys.OrderBy(id => id))
        {
            Contest c = FindContest(contestId);
            DateTime expires = c.Finish.AddDays(c.Data.RewardDays);
            if (now < c.Finish || now >= expires)
                continue;
            List<Entry> lb = Leaderboard(contestId);
            int place = lb.FindIndex(e => e.User == user) + 1;
            int rewardIdx = Array.FindIndex(c.Data.Rewards, r => r.From <= place && place <= r.To);
            if (place == 0 || rewardIdx < 0 || m_collected.Contains(user + "/" + contestId + "/" + rewardIdx))
                continue;
            rewards.Add(string.Join("\t", contestId, rewardIdx, place, lb[place - 1].Score, expires.ToString(c_timeFormat, CultureInfo.InvariantCulture),
                c.Data.Name, c.Data.Rewards[rewardIdx].Text, c.Data.ExtraInfo));
        }
        return rewards;
    }

    /// <summary>A prize is given once.</summary>
    string Collect(string user, int contestId, int rewardIdx)
    {
        string prefix = contestId + "\t" + rewardIdx + "\t";
        if (!Rewards(user).Any(r => r.StartsWith(prefix)))
            throw new Refusal("rew_coll_not_exist");
        m_collected.Add(user + "/" + contestId + "/" + rewardIdx);
        return "collected";
    }
}
