using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Synchronizes with the server once the data cacher is made: brings the contests file (stored as
/// it came, encrypted, where the basic data handler reads it) and the number of contest rewards
/// waiting for the player. A failed sync is tried again after a while.
/// </summary>
public class ServerContestBasicDataRequest : ServerRequest
{
    private const float c_retryDelay = 30f;

    private int m_numPendingRewards;

    void Start()
    {
        SendRequestFirstTime();
    }

    protected override string GetRequestUrl()
    {
        return "sync?user=" + UserId;
    }

    /// <summary>
    /// The answer: the number of pending rewards on the first line, then the contests file in
    /// base64.
    /// </summary>
    protected override void ReadAnswer(string answer)
    {
        int lineEnd = answer.IndexOf('\n');
        m_numPendingRewards = int.Parse(answer.Substring(0, lineEnd));
        byte[] contestsFile = Convert.FromBase64String(answer.Substring(lineEnd + 1).Trim());

        string path = new Uri(ServerDataCacherBasicDataHandler.GetContestsFilePath()).LocalPath;
        File.WriteAllBytes(path, contestsFile);
    }

    protected override void OnRequestFinished()
    {
        if (RequestState == ERequestState.Error)
        {
            ResendDelayed(c_retryDelay);
            return;
        }

        ServerDataCacher.Singleton.BasicContestDataHandler.OnContestsFileSynchronized();
        ServerDataCacher.Singleton.OnSynchronizedWithServer(m_numPendingRewards);
    }
}
