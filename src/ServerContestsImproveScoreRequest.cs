using UnityEngine;

/// <summary>
/// Sends a contest score better than the player's best known one; the server keeps the higher of
/// the two.
/// </summary>
public class ServerContestsImproveScoreRequest : ServerRequest
{
    private int m_contestId;
    private int m_score;

    public int ContestID { get { return m_contestId; } }
    public int Score { get { return m_score; } }

    public void InitializeScoreRequest(int contestId, int score)
    {
        m_contestId = contestId;
        m_score = score;
    }

    protected override string GetRequestUrl()
    {
        return "score?user=" + UserId + "&contest=" + m_contestId + "&score=" + m_score;
    }

    /// <summary>
    /// The answer is the best score the server keeps now.
    /// </summary>
    protected override void ReadAnswer(string answer)
    {
        m_score = int.Parse(answer);
    }
}
