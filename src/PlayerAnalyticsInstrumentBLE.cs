/*
 * Counts super power place collections in the game save and logs each one with the place ID and a
 * bucketed version of the running total.
 */
using UnityEngine;

public class PlayerAnalyticsInstrumentBLE : PlayerAnalyticsInstrument
{
    /// <summary>
    /// Ascending bucket values given to GetClosestHighestVal together with the running count.
    /// </summary>
    private static readonly int[] c_classificationBoundaries = { 1, 2, 3, 4, 5, 7, 10, 15, 20, 25, 50, 100, 200, 300, 500, 1000, 2000, 3000, 4000, 5000, 10000 };


    public override void OnSuperPowerPlaceCollected(string placeID)
    {        
        int numCollected = GameSaveManager.Singleton.GetInt("anal_ble_num_collections", 0);
        ++numCollected;
        GameSaveManager.Singleton.SetInt("anal_ble_num_collections", numCollected);
        GameSaveManager.Singleton.Resave();

        // The value returned by GetClosestHighestVal is reported in place of the raw running
        // total.
        int numCollectionsToReport = MyFunctions.GetClosestHighestVal(c_classificationBoundaries, numCollected, 999999);

        AnalyticsManager.m_Singleton.LogEvent("Superpower place collected",
            new AnalyticsManager_event("Num collections total", numCollectionsToReport),
            new AnalyticsManager_event("Beacon id", placeID)
        );
    }
}
