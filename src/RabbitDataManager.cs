/*
 * Builds a table of RabbitData assets indexed by rabbit type from everything under Resources
 * "RabbitData/" when the component awakes. It then answers lookups by type and random picks
 * filtered by tier, the player's current XP level and an optional exclusion list. The first access
 * to Singleton instantiates the RabbitDataManager prefab, and that is when Awake fills the table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RabbitDataManager : MonoBehaviour
{
    public enum RabbitSex
    {
        Male = 0,
        Female = 1,
    }
    public enum RabbitTiers
    {

        Basic = 0,
        Premium,

        Count
    }

    private RabbitData[] m_rabbitData;
    private static RabbitDataManager m_singleton = null;

    public static RabbitDataManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject Prefab = (GameObject)Instantiate(Resources.Load("RabbitDataManager"));
                m_singleton = Prefab.GetComponent<RabbitDataManager>();
            }
            return m_singleton;
        }
    }

    void Awake()
    {
        UnityEngine.Object[] rawRD = Resources.LoadAll("RabbitData/");
        // There is one slot per rabbit type; types with no asset keep a null slot.
        m_rabbitData = new RabbitData[(int)RabbitTypes.Count];
        for (int i = 0; i < rawRD.Length; i++)
        {
            // Every asset in the folder must be a RabbitData, otherwise this cast throws.
            RabbitData rd = (RabbitData)rawRD[i];
            // Assets whose type is outside 0..Count-1 are skipped silently.
            if ((int)rd.m_rabbitType >= 0 && (int)rd.m_rabbitType < (int)RabbitTypes.Count)
            {
                // A duplicate type is logged, and the asset loaded later then overwrites the
                // earlier one.
                if (m_rabbitData[(int)rd.m_rabbitType] != null)
                {
                    Debug.Log("ERROR: Multiple rabbits of the same type");
                }

                m_rabbitData[(int)rd.m_rabbitType] = rd;
            }
        }
    }

    public string GetRabbitVisualPrefabString(RabbitTypes rabbitType)
    {
        int RabbitTypesIndex = (int)rabbitType;
        // No range check is made, so rabbitType must lie in 0..Count-1 or the index throws.
        if (m_rabbitData[RabbitTypesIndex] != null)
        {
            return m_rabbitData[RabbitTypesIndex].m_stringToRabbitVisualPrefab;
        }
        else
        {
            return null;
        }
    }

    public RabbitData GetRabbitData(RabbitTypes rabbitType)
    {
        int RabbitTypesIndex = (int)rabbitType;
        // A negative type yields null, but a type of Count or more still throws on the array
        // index.
        if (RabbitTypesIndex >= 0)
        {
            if (m_rabbitData[RabbitTypesIndex] != null)
            {
                return m_rabbitData[RabbitTypesIndex];
            }
        }

        return null;
    }

    public RabbitData GetRandomRabbitOfTierData(RabbitTiers tier, List<RabbitTypes> excludedTypes = null)
    {
        int level = XPLevelManager.Singleton.GetCurrentLevel();

        var tierRabbitsIndexesList = new List<int>();

        for (int i = 0; i < m_rabbitData.Length; ++i)
        {
            // A rabbit type with no asset leaves its slot null and is no candidate.
            if (m_rabbitData[i] != null && m_rabbitData[i].m_rabbitTier == tier && level >= m_rabbitData[i].m_minCompanyLevelRequired)
            {
                // The exclusion test is a linear List.Contains scan for each candidate.
                if (excludedTypes == null || !excludedTypes.Contains(m_rabbitData[i].m_rabbitType))
                {
                    tierRabbitsIndexesList.Add(i);
                }
            }
        }

        if (tierRabbitsIndexesList.Count == 0)
        {
            Debug.LogError("No Rabbits of Tier " + tier + " for company level " + level);
            // Callers get null when no rabbit matches, for example when the level is below every
            // minimum of that tier.
            return null;
        }

        // For candidates [2, 5, 7], Range(0, 3) returns 0, 1 or 2; a 1 returns m_rabbitData[5].
        int index = UnityEngine.Random.Range(0, tierRabbitsIndexesList.Count);
        return m_rabbitData[tierRabbitsIndexesList[index]];
    }
}
