using UnityEngine;

/// <summary>
/// Tells the server the player starts an attempt at a contest; the first attempt also registers
/// the player in it. The server refuses an attempt once the contest ended or its attempts are used
/// up.
/// </summary>
public class ServerContestAttemptRequest : ServerRequest
{
    private bool m_registerContest;
    private int m_contestId;

    public int ContestID { get { return m_contestId; } }

    public void InitializeAttemptRequest(bool contestAttemptRegister, int contestId)
    {
        m_registerContest = contestAttemptRegister;
        m_contestId = contestId;
    }

    protected override string GetRequestUrl()
    {
        return "attempt?user=" + UserId + "&contest=" + m_contestId + "&register=" + (m_registerContest ? 1 : 0);
    }
}
