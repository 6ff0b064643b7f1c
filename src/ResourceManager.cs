/*
 * Keeps the player's resource amounts in GameSaveManager, one int per type under "Res_amount_"
 * plus the type name. Each resource belongs to a storage, and the summed amounts of a storage are
 * capped by that storage's maximum. The maxima are built from m_storages in Awake plus later
 * AddResourcesMax calls. AddResource applies a change under an AddMode, saves it and tells
 * resource listeners the change actually applied, while changes to maxima go to a separate
 * listener list. On a run with no "FirstPlay" key, Awake grants each resource its start amount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// AllOrNth adds the whole gain or nothing if it does not fit, UpToLimt fills the free space
    /// and returns the rest, and OverMax ignores the cap.
    /// </summary>
    public enum AddMode
    {
        AllOrNth = 0,
        UpToLimt,
        OverMax
    }
    public interface ResourceManagerListener
    {
        void OnRescouceUpdate(ResourcesTypes type, int change);
    }

	public interface ResourceManagerMaxListener
    {
        void OnResourceMaxUpdate(StorageTypes type, int change);
    }

    [Serializable]
    [EnableForEditor]
    public enum ResourcesTypes
    {
        None = -2,
        XP = -1,
        Carrdogs = 0,
        Coins = 1,
        Cookies = 2,
        Gems = 3,
        Blueprints = 4,
        Patents = 5,
        TravelTickets = 6,
        Count,
    }
	[Serializable]
    [EnableForEditor]
    public enum StorageTypes
    {
        Home=0,
        Office,
        NoLimit,
        Count
    }

    [Serializable]
    public struct Resource
    {
        public ResourcesTypes m_type;
        public StorageTypes m_magazineType;
        public Sprite m_icon;
        [Header("Numbers")]
        public int m_orderEffort;
        public int m_startAmout;
    }

    [Serializable]
    public struct Storage
    {
        public StorageTypes m_type;
        public int m_startMaxAmount;
    }

    [Serializable]
    public struct ResourceToXPData
    {
        public ResourcesTypes tpe;
        public float exchangeToXPRatio;
    }
    //magazines
    List<ResourceManagerListener> m_resourceListeners = new List<ResourceManagerListener>();
    List<ResourceManagerMaxListener> m_resourceMaxListeners = new List<ResourceManagerMaxListener>();
    /// <summary>
    /// Current maximum per storage; this class never saves it, and Awake rebuilds it from
    /// m_storages.
    /// </summary>
    private Dictionary<StorageTypes, int> m_resourcesMaxValues;

    //resources descriptions
    [SerializeField]
    private List<Resource> m_resources;
    [SerializeField]
    private List<Storage> m_storages;
    /// <summary>
    /// Types not listed here convert to XP at a ratio of 0.
    /// </summary>
    public List<ResourceToXPData> m_resourceToXPRatio = new List<ResourceToXPData>(10);

    const string c_firstPlay = "FirstPlay";

    private static ResourceManager m_singleton = null;

    public static ResourceManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject ResourceManagerPrefab = (GameObject)Instantiate(Resources.Load("ResourceManager"));
                m_singleton = ResourceManagerPrefab.GetComponent<ResourceManager>();
            }
            return m_singleton;
        }
    }

    // properties
    public List<Resource> ResourceDescs
    {
        get { return m_resources; }
    }
    public List<Storage> StorageDescs
    {
        get { return m_storages; }
    }

    void Awake()
    {
        // The manager survives scene loads, so listeners and maxima stay in place across scenes.
        DontDestroyOnLoad(this.gameObject);
        m_resourcesMaxValues = new Dictionary<StorageTypes, int>();

		foreach (Storage sa in StorageDescs)
        {
            // Maxima must exist before the start amounts are granted, because AddResource clamps
            // against them; with no entries every storage has 0 space and UpToLimt would add
            // nothing.
            AddResourcesMax(sa.m_startMaxAmount, sa.m_type);
        }
        if (GameSaveManager.Singleton.GetInt(c_firstPlay, -1) == -1)
        {
            GameSaveManager.Singleton.SetInt(c_firstPlay, 1);

            foreach (Resource sc in ResourceDescs)
            {
                AddResource(sc.m_startAmout, sc.m_type, ResourceSourceCategory.StartResources, ResourceSourceCategory.StartResources.ToString(), AddMode.UpToLimt, true);
            }
        }
    }

    //resources updating
    int GetMagazineTypesLength()
    {
        // Enum.GetValues includes the Count member, so this returns 4.
        return System.Enum.GetValues(typeof(StorageTypes)).Length;
    }

    public int AddResourceNoAnalytics(int amount, ResourcesTypes type, AddMode mode = AddMode.UpToLimt)
    {
        return AddResource(amount, type, ResourceSourceCategory.None, "none", mode, false);
    }

    public int AddResource(int amount, ResourcesTypes type, ResourceSourceCategory sourceCategory, string sourceName, AddMode mode = AddMode.UpToLimt, bool reportToAnalitics = true)
    {
        if (reportToAnalitics)
        {
            PlayerAnalyticsManager.Singleton.OnResourceEvent(amount >= 0 ? true : false, type, amount, sourceCategory.ToString(), sourceName);
        }

        int restAmount = 0;
        int origAmount = GetResourceAmount(type);
        int futureAmount = origAmount + amount;
        // Only gains into a limited storage outside OverMax are capped; removals skip this block
        // and are applied in full.
        if (amount > 0 && GetMagazineType(type) != StorageTypes.NoLimit && mode != AddMode.OverMax)
        {
            int resSum = GetStorageFill(GetMagazineType(type));
            int availableSpace = GetResourcesMax(type) - resSum;
            // The upper bound is availableSpace itself, so only the lower bound acts: a storage
            // already over its maximum gives 0 space, not a negative value.
            availableSpace = Mathf.Clamp(availableSpace, 0, availableSpace);
            // Example: a storage with maximum 100 and fill 90 holds 40 coins, and 25 are added.
            // Space is 10, futureAmount is clamped from 65 to 50 and restAmount is 15. UpToLimt
            // saves 50 and returns 15, while AllOrNth sets restAmount to 25, saves nothing and
            // returns 25.
            futureAmount = Mathf.Clamp(futureAmount, 0, origAmount + availableSpace);
            restAmount = Mathf.Clamp((amount - (availableSpace)), 0, amount);
            if (mode == AddMode.AllOrNth && amount > availableSpace)
            {
                restAmount = amount;
            }
        }
        // Nothing is saved or broadcast when nothing was applied; an amount of 0 also falls here
        // because 0 < 0 is false.
        if (restAmount < Mathf.Abs(amount))
        {
            GameSaveManager.Singleton.SetInt(GetResSaveId(type), futureAmount);
            GameSaveManager.Singleton.Resave();
            // Listeners receive the applied change (10 in the example above), not the requested
            // amount.
            BroadcastResourceUpdate(type, futureAmount - origAmount);
        }
        return restAmount;
    }

    public int GetStorageFill(StorageTypes magazineType)
    {
        int resSum = 0;
        // The fill is the sum over every configured resource assigned to that storage.
        List<Resource> m = m_resources.FindAll(x => x.m_magazineType == magazineType);
        foreach (Resource r in m)
        {
            resSum += GetResourceAmount(r.m_type);
        }
        return resSum;
    }

    public StorageTypes GetMagazineType(ResourcesTypes resourceType)
    {
        foreach (ResourceManager.Resource r in m_resources)
        {
            if (r.m_type == resourceType)
            {
                return r.m_magazineType;
            }
        }
        // A type with no description is treated as a Home resource and counts against the Home
        // maximum.
        return StorageTypes.Home;
    }

    public void AddResourcesMax(int amount, StorageTypes type)
    {
        int val = 0;
        if (m_resourcesMaxValues.TryGetValue(type, out val))
        {
            // Calls accumulate on top of the existing maximum, and a negative amount lowers it.
            m_resourcesMaxValues[type] = val + amount;
        }
        else
        {
            m_resourcesMaxValues.Add(type, amount);
        }
        // Max listeners always receive a change of 0, whatever amount was added.
        BroadcastResourceMaxUpdate(type, 0);
    }

    void BroadcastResourceUpdate(ResourcesTypes type, int change)
    {
        for (int i = 0; i < m_resourceListeners.Count; i++)
        {
            m_resourceListeners[i].OnRescouceUpdate(type, change);
        }
    }

    void BroadcastResourceMaxUpdate(StorageTypes type, int change)
    {
        for (int i = 0; i < m_resourceMaxListeners.Count; i++)
        {
            m_resourceMaxListeners[i].OnResourceMaxUpdate(type, change);
        }
    }

    public int GetResourceAmount(ResourcesTypes type)
    {
        // A type that has never been saved reads as 0.
        return GameSaveManager.Singleton.GetInt(GetResSaveId(type), 0);
    }

    public Sprite GetResourceSprite(ResourcesTypes type)
    {
        foreach (Resource r in m_resources)
        {
            if (r.m_type == type)
            {
                return r.m_icon;
            }
        }
        return null;
    }

    public int GetResourcesMax(ResourcesTypes type)
    {
        return GetResourcesMax(GetMagazineType(type));
    }

    public int GetResourcesMax(StorageTypes type)
    {
        int val = 0;
        // A storage with no entry reports a maximum of 0.
        m_resourcesMaxValues.TryGetValue(type, out val);
        return val;
    }

    private string GetResSaveId(ResourcesTypes type)
    {
        return "Res_amount_" + type.ToString();
    }

    //Listener
    public void AddListener(ResourceManagerListener listener)
    {
        m_resourceListeners.Add(listener);
    }

    public void AddListenerForMax(ResourceManagerMaxListener listener)
    {
        m_resourceMaxListeners.Add(listener);
    }

    public void DestroyListener(ResourceManagerListener listener)
    {
        m_resourceListeners.Remove(listener);
    }

    public void DestroyListenerForMax(ResourceManagerMaxListener listener)
    {
        m_resourceMaxListeners.Remove(listener);
    }

    //resources
    public List<Resource> GetResourceDescriptions(List<ResourcesTypes> tpes)
    {
        // Results follow the order of tpes; types with no description are left out, and a type
        // repeated in tpes appears again.
        List<Resource> allowedDescs = new List<Resource>(tpes.Count);
        for (int i = 0; i < tpes.Count; i++)
        {
            for (int j = 0; j < m_resources.Count; j++)
            {
                if (m_resources[j].m_type == tpes[i])
                {
                    allowedDescs.Add(m_resources[j]);
                    break;
                }
            }
        }
        return allowedDescs;
    }

    public ResourceManager.ResourcesTypes GetRandomOfficeResource()
    {
        List<ResourceManager.Resource> r = m_resources.FindAll(x => x.m_magazineType == ResourceManager.StorageTypes.Office);
        // With no office resources, Range(0, 0) returns 0, which fails the check below, so the
        // method logs an error and returns Coins.
        int rnd = UnityEngine.Random.Range(0, r.Count);
        if (rnd < r.Count)
        {
            return r[rnd].m_type;
        }
        else
        {
            Debug.LogError("Try to get invalid index of resources from magazine!");
            return ResourceManager.ResourcesTypes.Coins;
        }
    }

    public float ResourceToXPRatio(ResourcesTypes tpe)
    {
        foreach (ResourceToXPData mp in m_resourceToXPRatio)
        {
            if (mp.tpe == tpe)
            {
                return (mp.exchangeToXPRatio);
            }
        }
        return (0.0f);
    }

    public string GetStorageName(StorageTypes type)
    {
        // Only Home and Office have names; NoLimit and any other value return the generic label.
        switch (type)
        {
            case StorageTypes.Home:
                return ("PANTRY");
            case StorageTypes.Office:
                return ("WAREHOUSE");

            default:
                return ("Storage:");
        }
    }
}
