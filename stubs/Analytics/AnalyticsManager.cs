// Stand-in for the game's analytics service (a plug-in): it writes each event to the log
// instead of sending it.
using System.Text;
using UnityEngine;

public class AnalyticsManager
{
    public static AnalyticsManager m_Singleton = new AnalyticsManager();

    /// <summary>The service would check the install; the stand-in cannot, so no user is verified.</summary>
    public bool IsVerifiedUser
    {
        get { return false; }
    }

    public void LogEvent(string eventName, params AnalyticsManager_event[] parameters)
    {
        StringBuilder line = new StringBuilder("Analytics event: ").Append(eventName);
        foreach (AnalyticsManager_event p in parameters)
            line.Append(", ").Append(p.Name).Append('=').Append(p.Value);
        Debug.Log(line.ToString());
    }
}
