using UnityEngine;

/// <summary>
/// Asks the server how many scores a contest's leaderboard holds and at which place (from 0) the
/// player's score stands in it.
/// </summary>
public class ServerGetNumLBScoresAndPlaceRequest : ServerRequest
{
    public interface Listner
    {
        void OnNumScoresAndUserPlaceRecieved(int userPlaceIdx, int numScores);
        void OnScoresAndUserPlaceRecieveError();
    }

    private int m_contestId;
    private int m_userScore;
    private Listner m_listner;

    private int m_userPlaceIdx;
    private int m_numScores;

    public void SendScoresRequest(int contestId, int userScore, Listner listner)
    {
        m_contestId = contestId;
        m_userScore = userScore;
        m_listner = listner;
        SendRequestFirstTime();
    }

    protected override string GetRequestUrl()
    {
        return "lbplace?user=" + UserId + "&contest=" + m_contestId + "&score=" + m_userScore;
    }

    /// <summary>
    /// The answer: the player's place index and the number of scores, tab separated.
    /// </summary>
    protected override void ReadAnswer(string answer)
    {
        string[] fields = answer.Trim().Split('\t');
        m_userPlaceIdx = int.Parse(fields[0]);
        m_numScores = int.Parse(fields[1]);
    }

    protected override void OnRequestFinished()
    {
        if (RequestState == ERequestState.OK)
        {
            m_listner.OnNumScoresAndUserPlaceRecieved(m_userPlaceIdx, m_numScores);
        }
        else
        {
            m_listner.OnScoresAndUserPlaceRecieveError();
        }
    }
}
