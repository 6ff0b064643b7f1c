using System;
using System.Globalization;

/// <summary>
/// Small shared helpers: dates in the save and time spans as text.
/// </summary>
public static class MyFunctions
{
    /// <summary>
    /// A date never saved reads as 2001-01-01, a time before anything the game shows.
    /// </summary>
    static readonly DateTime c_notSavedDate = new DateTime(2001, 1, 1);

    /// <summary>
    /// Returns the first of the ascending values that is at least val, or defaultVal past the last.
    /// </summary>
    public static int GetClosestHighestVal(int[] values, int val, int defaultVal)
    {
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] >= val)
            {
                return values[i];
            }
        }
        return defaultVal;
    }

    /// <summary>
    /// The date goes to the player's profile or, with useProfile false, to the device's NoProf keys.
    /// The caller resaves.
    /// </summary>
    public static void SaveDate(string key, DateTime date, bool useProfile)
    {
        string ticks = date.Ticks.ToString(CultureInfo.InvariantCulture);
        if (useProfile)
        {
            GameSaveManager.Singleton.SetString(key, ticks);
        }
        else
        {
            GameSaveManager.Singleton.SetStringNoProf(key, ticks);
        }
    }

    public static DateTime LoadDate(string key, bool useProfile)
    {
        string ticks = useProfile ? GameSaveManager.Singleton.GetString(key, string.Empty) : GameSaveManager.Singleton.GetStringNoProf(key, string.Empty);
        if (ticks.Length == 0)
        {
            return c_notSavedDate;
        }
        return new DateTime(long.Parse(ticks, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Hours, minutes and seconds, e.g. "26h 05m 09s"; the hours run past a day.
    /// </summary>
    public static string TimeSpan2StrHours(TimeSpan t)
    {
        return string.Format("{0}h {1:00}m {2:00}s", (int)t.TotalHours, t.Minutes, t.Seconds);
    }

    /// <summary>
    /// Minutes and seconds, e.g. "75:09"; the minutes run past an hour.
    /// </summary>
    public static string TimeSpan2StrMinutesNoSuffixes(TimeSpan t)
    {
        return string.Format("{0:00}:{1:00}", (int)t.TotalMinutes, t.Seconds);
    }
}
