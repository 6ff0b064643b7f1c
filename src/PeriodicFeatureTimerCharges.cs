using System;

/// <summary>
/// Date-times in the save, each as two ints: the date packed as yyyymmdd and the time as hhmmss.
/// A date-time never saved reads as 2012-12-24 04:46:32, which callers test for.
/// </summary>
public static class PeriodicFeatureTimerCharges
{
    static readonly DateTime c_notSavedDateTime = new DateTime(2012, 12, 24, 4, 46, 32);

    public static int DateToInt(int day, int month, int year)
    {
        return year * 10000 + month * 100 + day;
    }

    public static int TimeToInt(int hour, int minute, int second)
    {
        return hour * 10000 + minute * 100 + second;
    }

    public static int GetYear(int dateInt)
    {
        return dateInt / 10000;
    }

    public static int GetMonth(int dateInt)
    {
        return dateInt / 100 % 100;
    }

    public static int GetDay(int dateInt)
    {
        return dateInt % 100;
    }

    public static int GetHour(int timeInt)
    {
        return timeInt / 10000;
    }

    public static int GetMinutes(int timeInt)
    {
        return timeInt / 100 % 100;
    }

    public static int GetSeconds(int timeInt)
    {
        return timeInt % 100;
    }

    /// <summary>
    /// Whole seconds are kept. Callers save in batches and call GameSaveManager.Resave themselves.
    /// </summary>
    public static void SaveDateTimeNoResave(string key, DateTime dt)
    {
        GameSaveManager.Singleton.SetInt(key + "_date", DateToInt(dt.Day, dt.Month, dt.Year));
        GameSaveManager.Singleton.SetInt(key + "_time", TimeToInt(dt.Hour, dt.Minute, dt.Second));
    }

    public static DateTime LoadDateTime(string key)
    {
        int dateInt = GameSaveManager.Singleton.GetInt(key + "_date", DateToInt(c_notSavedDateTime.Day, c_notSavedDateTime.Month, c_notSavedDateTime.Year));
        int timeInt = GameSaveManager.Singleton.GetInt(key + "_time", TimeToInt(c_notSavedDateTime.Hour, c_notSavedDateTime.Minute, c_notSavedDateTime.Second));
        return new DateTime(GetYear(dateInt), GetMonth(dateInt), GetDay(dateInt), GetHour(timeInt), GetMinutes(timeInt), GetSeconds(timeInt));
    }
}
