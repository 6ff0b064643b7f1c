// Stand-in for the game's analytics service (a plug-in): one named value of an event.
public class AnalyticsManager_event
{
    public readonly string Name;
    public readonly object Value;

    public AnalyticsManager_event(string name, int value)
    {
        Name = name;
        Value = value;
    }

    public AnalyticsManager_event(string name, string value)
    {
        Name = name;
        Value = value;
    }
}
