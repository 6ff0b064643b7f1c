using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asks the server for the player's best score and attempts made in each contest entered.
/// </summary>
public class ServerContestsScoreRequest : ServerRequest
{
    private List<CachedContestScoresData> m_recievedScores = new List<CachedContestScoresData>(10);

    public List<CachedContestScoresData> RecievedScores { get { return m_recievedScores; } }

    public void SendDataRequest()
    {
        SendRequestFirstTime();
    }

    protected override string GetRequestUrl()
    {
        return "scores?user=" + UserId;
    }

    /// <summary>
    /// One contest a line: id, highest score and attempts made, tab separated.
    /// </summary>
    protected override void ReadAnswer(string answer)
    {
        m_recievedScores.Clear();
        foreach (string line in answer.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] fields = line.Split('\t');
            CachedContestScoresData data = new CachedContestScoresData(int.Parse(fields[0]));
            data.HighestScore = int.Parse(fields[1]);
            data.AttemptsMade = int.Parse(fields[2]);
            m_recievedScores.Add(data);
        }
    }
}
