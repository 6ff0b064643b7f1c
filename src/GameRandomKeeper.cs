/*
 * Colour pickers for ball types. One helper uses UnityEngine.Random seeded once from the clock,
 * and another defers to RandomKeeper. The campaign variant runs a local xorshift generator
 * reseeded from the level number, so the same level always yields the same colours. The list
 * pickers draw without replacement from types 0 to numColorsToUse minus 1.
 */
using System;
using System.Collections.Generic;

public class GameRandomKeeper 
{
    //For some reason when play separate game sessions
    //console prints same number sequences when using
    //System.Random

    static uint x = 0;
    static uint y;
    static uint z;
    static uint w;

    static bool s_initialized;
    /// <summary>
    /// Runs once per process; the seed is the sum of the current year, day of year, minute and
    /// millisecond.
    /// </summary>
    static void Initialize()
    {
        if(s_initialized) return;
        s_initialized = true;

        UnityEngine.Random.seed = DateTime.Now.Year + DateTime.Now.DayOfYear + DateTime.Now.Minute + DateTime.Now.Millisecond;
    }

    public static GameBall.Tpe GetRandomColorNoKeeper(int numColorsToUse)
    {
        Initialize();
        return (GameBall.Tpe)UnityEngine.Random.Range(0,numColorsToUse);
    }

    public static GameBall.Tpe GetRandomColor(int numColorsToUse)
    {
        return (GameBall.Tpe)RandomKeeper.Singleton.Range(0,numColorsToUse);
    }

    /// <summary>
    /// Deterministic for given inputs, because the state is reset on each call and earlier calls do
    /// not affect the result. numColorsToGet must not exceed numColorsToUse, since each pick
    /// removes a candidate. Example state for level 3, 2 colours to get and 4 to use: x = 5, y =
    /// 56, z = 20.
    /// </summary>
    public static List<GameBall.Tpe> GetRandomColorsForCampaignMode(int lvlNum, int numColorsToGet, int numColorsToUse)
    {
        List<GameBall.Tpe> regColors = new List<GameBall.Tpe>(5);
        List<GameBall.Tpe> retColors = new List<GameBall.Tpe>(numColorsToGet);

        for(int i=0;i<numColorsToUse;i++)
        {
            regColors.Add((GameBall.Tpe)i);
        }

        x = (uint)(lvlNum + numColorsToGet);
        y = (uint)((lvlNum + numColorsToUse) << 3);
        z = (uint)((lvlNum + numColorsToGet) << 2);
        w = (uint)(lvlNum << 2 + numColorsToGet);

        const uint MASK = 0x7fffffff;

        for(int i=0;i<numColorsToGet;i++)
        {
            // The % operator binds before &, so the mask applies to the already reduced index,
            // which is below the remaining count.
            int index = (int)(MASK & xorshift128() % regColors.Count);

            retColors.Add(regColors[index]);
            regColors.RemoveAt(index);
        }

        return retColors;
    }

    /// <summary>
    /// One xorshift128 step: it moves the state words along and returns the new w.
    /// </summary>
    static uint xorshift128()
    {
        uint t = x ^ (x << 11);
        x = y; y = z; z = w;
        return w = w ^ (w >> 19) ^ t ^ (t >> 8);
    }

    public static List<GameBall.Tpe> GetRandomColors(int numColorsToGet, int numColorsToUse)
    {
        List<GameBall.Tpe> regColors = new List<GameBall.Tpe>(5);
        List<GameBall.Tpe> retColors = new List<GameBall.Tpe>(numColorsToGet);

        for(int i=0;i<numColorsToUse;i++)
        {
            regColors.Add((GameBall.Tpe)i);
        }

        for(int i=0;i<numColorsToGet;i++)
        {
            int index = RandomKeeper.Singleton.Range(0, regColors.Count);

            retColors.Add(regColors[index]);
            regColors.RemoveAt(index);
        }

        return retColors;
    }
}
