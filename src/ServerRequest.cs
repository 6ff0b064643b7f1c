using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One kind of question to the game server, kept as an object and asked again each time it is
/// sent: an HTTP GET at TimeManagerTD.ServerAddress. RequestState tells how the last one went. The
/// server knows the player by the device's id. An answer the server refuses comes with a status
/// other than 200 and an error id as its text.
/// </summary>
public abstract class ServerRequest : MonoBehaviour
{
    public enum ERequestState
    {
        Idle,
        Sending,
        OK,
        Error
    }

    /// <summary>
    /// The error id when the server could not be reached or gave no reason.
    /// </summary>
    protected const string c_connectionErrorId = "server_connection_error_id";

    private ERequestState m_requestState = ERequestState.Idle;
    public ERequestState RequestState { get { return m_requestState; } }

    protected string m_lastErrorCode = string.Empty;

    protected static string UserId
    {
        get { return Escape(SystemInfo.deviceUniqueIdentifier); }
    }

    protected static string Escape(string value)
    {
        return Uri.EscapeDataString(value);
    }

    /// <summary>
    /// The question: the path and query after the server's address.
    /// </summary>
    protected abstract string GetRequestUrl();

    /// <summary>
    /// Reads the answer's text, for requests whose answer carries data; a throw counts the request
    /// as failed.
    /// </summary>
    protected virtual void ReadAnswer(string answer)
    {
    }

    /// <summary>
    /// After RequestState has become OK or Error.
    /// </summary>
    protected virtual void OnRequestFinished()
    {
    }

    public void SendRequestFirstTime()
    {
        m_requestState = ERequestState.Sending;
        StartCoroutine(Send(0f));
    }

    public void ResendDelayed(float delay)
    {
        m_requestState = ERequestState.Sending;
        StartCoroutine(Send(delay));
    }

    private IEnumerator Send(float delay)
    {
        // Waits on real time, as the game may be paused meanwhile.
        for (float wait = delay; wait > 0f; wait -= TimeManagerTD.Singleton.GetRealTimeDelta())
        {
            yield return null;
        }

        WWW www = new WWW(TimeManagerTD.ServerAddress + GetRequestUrl());
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                ReadAnswer(www.text);
                m_requestState = ERequestState.OK;
            }
            catch (Exception e)
            {
                Debug.LogWarning(GetType().Name + ": unreadable answer (" + e.Message + ")");
                m_lastErrorCode = c_connectionErrorId;
                m_requestState = ERequestState.Error;
            }
        }
        else
        {
            m_lastErrorCode = www.text.Length > 0 ? www.text : c_connectionErrorId;
            Debug.LogWarning(GetType().Name + " failed: " + www.error + " " + www.text);
            m_requestState = ERequestState.Error;
        }

        OnRequestFinished();
    }
}
