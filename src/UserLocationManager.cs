using UnityEngine;
using System.Globalization;

/// <summary>
/// Where the player is, by the device's region setting, and so which contests are open to them. A
/// contest's Locations is a comma separated list of region codes ("PL,DE"); an empty list opens it
/// everywhere.
/// </summary>
public class UserLocationManager : MonoBehaviour
{
    private static UserLocationManager m_singleton = null;

    public static UserLocationManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("UserLocationManager"));
                m_singleton = inst.GetComponent<UserLocationManager>();
                DontDestroyOnLoad(inst);
            }
            return m_singleton;
        }
    }

    public string CurrentLocation
    {
        get { return RegionInfo.CurrentRegion.TwoLetterISORegionName; }
    }

    public bool IsContestFromCurrentLocalition(CachedContestBasicData contest)
    {
        if (contest.Locations.Trim().Length == 0)
        {
            return true;
        }

        foreach (string location in contest.Locations.Split(','))
        {
            if (string.Equals(location.Trim(), CurrentLocation, System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
}
