using UnityEngine;

/// <summary>
/// Gives the player's name (with its avatar suffix) to the server. The server refuses a name that
/// is too short, has forbidden signs or belongs to another player; LastErrorCode then holds its
/// reason as a text id.
/// </summary>
public class ServerSetNameRequest : ServerRequest
{
    private string m_name = string.Empty;

    public string LastErrorCode { get { return m_lastErrorCode; } }

    public void SendSetNameRequest(string name)
    {
        m_name = name;
        SendRequestFirstTime();
    }

    protected override string GetRequestUrl()
    {
        return "name?user=" + UserId + "&name=" + Escape(m_name);
    }
}
