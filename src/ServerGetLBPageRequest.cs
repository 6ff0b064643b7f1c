/*
 * SendScoresRequest stores the page's parameters and starts the base class's send. The base class
 * builds the query from GetRequestUrl and passes the answer's text to ReadAnswer, which fills
 * m_scores. OnRequestFinished then tells the listener whether the page came or the request failed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asks the server for one page of a contest's leaderboard: the scores, best first, with their
/// players' names.
/// </summary>
public class ServerGetLBPageRequest : ServerRequest
{
    public interface Listner
    {
        void OnPageRecieved(ServerDataCacherLeaderboardsHandler.LBScore[] scores);
        void OnPageRecieveError();
    }

    private int m_contestId;
    private int m_pageIdx;
    private int m_itemsPerPage;
    /// <summary>
    /// Must be set before sending, as OnRequestFinished calls it without a null check.
    /// </summary>
    private Listner m_listner;

    private ServerDataCacherLeaderboardsHandler.LBScore[] m_scores;

    public void SendScoresRequest(int contestID, int pageIdx, int itemsPerPage, Listner listner)
    {
        m_contestId = contestID;
        m_pageIdx = pageIdx;
        m_itemsPerPage = itemsPerPage;
        m_listner = listner;
        SendRequestFirstTime();
    }

    protected override string GetRequestUrl()
    {
        // The query carries no user id; contest 3, page 2, 10 items gives
        // "lbpage?contest=3&page=2&count=10".
        return "lbpage?contest=" + m_contestId + "&page=" + m_pageIdx + "&count=" + m_itemsPerPage;
    }

    /// <summary>
    /// One score a line: the score and the player's name, tab separated.
    /// </summary>
    protected override void ReadAnswer(string answer)
    {
        // A page may hold fewer lines than asked for; an empty answer gives an empty array.
        List<ServerDataCacherLeaderboardsHandler.LBScore> scores = new List<ServerDataCacherLeaderboardsHandler.LBScore>(m_itemsPerPage);
        foreach (string line in answer.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            // A line without a tab throws at fields[1]. The base class then counts the request as
            // Error, so the listener gets OnPageRecieveError.
            string[] fields = line.Split('\t');
            ServerDataCacherLeaderboardsHandler.LBScore score = new ServerDataCacherLeaderboardsHandler.LBScore();
            score.score = int.Parse(fields[0]);
            score.userName = fields[1];
            scores.Add(score);
        }
        m_scores = scores.ToArray();
    }

    protected override void OnRequestFinished()
    {
        if (RequestState == ERequestState.OK)
        {
            m_listner.OnPageRecieved(m_scores);
        }
        else
        {
            m_listner.OnPageRecieveError();
        }
    }
}
