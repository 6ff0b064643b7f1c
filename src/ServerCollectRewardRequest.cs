using UnityEngine;

/// <summary>
/// Collects one contest prize on the server; the server gives each prize once.
/// </summary>
public class ServerCollectRewardRequest : ServerRequest
{
    private int m_contestId;
    private int m_rewardIdx;

    public int LastContestID { get { return m_contestId; } }
    public int LastRewardIdx { get { return m_rewardIdx; } }

    public void SendCollectRequest(int contestId, int rewardIdx)
    {
        m_contestId = contestId;
        m_rewardIdx = rewardIdx;
        SendRequestFirstTime();
    }

    protected override string GetRequestUrl()
    {
        return "collect?user=" + UserId + "&contest=" + m_contestId + "&reward=" + m_rewardIdx;
    }
}
