/*
 * Holds the rabbit offered at one shop place: its type, name, cooldown and skills. These are
 * generated from RabbitDataManager data and saved through GameSaveManager under keys built from
 * the place ID. Either generator fills every field and saves at once, and LoadRabbitInShopData
 * rebuilds the same fields from the saved keys. The getters only read the fields, so they reflect
 * whichever of generate or load ran last.
 */
using System.Collections.Generic;
using UnityEngine;

public class RabbitInShopData
{
    private string m_savePrefix;
    private string m_rabbitName;
    private RabbitTypes m_rabbitType;
    private RabbitSkillsController m_rabbitSkills = null;
    private int m_shopPlaceID;
    private int m_rabbitCooldownInMinutes;
    public RabbitInShopData(int shopPlaceID)
    {
        m_shopPlaceID = shopPlaceID;
        // Keys are this prefix plus _name, _type and _cooldown, so place 2 uses
        // RabbitInShopData2_name and so on; each place ID needs its own instance.
        m_savePrefix = "RabbitInShopData" + shopPlaceID.ToString();
    }

    public RabbitTypes GenerateNewRabbitInShop(RabbitDataManager.RabbitTiers rTier, bool m_isFirstPlaceInShop = false, List<RabbitTypes> excludedTypes = null)
    {
        var rabData = RabbitDataManager.Singleton.GetRandomRabbitOfTierData(rTier, excludedTypes);
        // When the exclusions leave no candidate, the place may repeat a rabbit shown at another.
        if (rabData == null && excludedTypes != null)
        {
            rabData = RabbitDataManager.Singleton.GetRandomRabbitOfTierData(rTier);
        }
        m_rabbitSkills = new RabbitSkillsController(m_savePrefix, m_rabbitName);
        m_rabbitSkills.RandomizeSkillsForRabbit(rabData.m_rabbitType);
        if (rabData.m_rabbitSex == RabbitDataManager.RabbitSex.Female)
            m_rabbitName = NameGenerator.Singleton.GetRandomFemaleName();
        else
            m_rabbitName = NameGenerator.Singleton.GetRandomMaleName();
        // Random.Range with int arguments excludes the upper bound, so each entry of the cooldown
        // array is equally likely; a three-entry array gives index 0, 1 or 2.
        m_rabbitCooldownInMinutes = rabData.m_CooldownTimeInMinutes[Random.Range(0, rabData.m_CooldownTimeInMinutes.Length)];
        m_rabbitType = rabData.m_rabbitType;

        SaveRabbitInShopData();

        return m_rabbitType;
    }

    /// <summary>
    /// Generates a fixed type instead of a random one of a tier, and sets the Blueprints skill
    /// through SetRabbitSkill after randomizing the rest.
    /// </summary>
    public RabbitTypes GenerateNewRabbitInShop(RabbitTypes rabbittype)
    {
        var rabData = RabbitDataManager.Singleton.GetRabbitData(rabbittype);
        m_rabbitSkills = new RabbitSkillsController(m_savePrefix, m_rabbitName);
        m_rabbitSkills.RandomizeSkillsForRabbit(rabData.m_rabbitType);
        m_rabbitSkills.SetRabbitSkill( ResourceManager.ResourcesTypes.Blueprints,  3, 2);

        if (rabData.m_rabbitSex == RabbitDataManager.RabbitSex.Female)
            m_rabbitName = NameGenerator.Singleton.GetRandomFemaleName();
        else
            m_rabbitName = NameGenerator.Singleton.GetRandomMaleName();
        m_rabbitCooldownInMinutes = rabData.m_CooldownTimeInMinutes[Random.Range(0, rabData.m_CooldownTimeInMinutes.Length)];
        m_rabbitType = rabData.m_rabbitType;

        SaveRabbitInShopData();

        return m_rabbitType;
    }

    public void SaveRabbitInShopData()
    {
        // Skills are written first; GameSaveManager.Resave runs after all three keys are set.
        m_rabbitSkills.SaveRabbitSkills();
        GameSaveManager.Singleton.SetString(m_savePrefix + "_name", m_rabbitName);
        GameSaveManager.Singleton.SetInt(m_savePrefix + "_type", (int)m_rabbitType);
        GameSaveManager.Singleton.SetInt(m_savePrefix + "_cooldown", m_rabbitCooldownInMinutes);
        GameSaveManager.Singleton.Resave();
    }

    public RabbitTypes LoadRabbitInShopData()
    {
        m_rabbitSkills = new RabbitSkillsController(m_savePrefix, m_rabbitName);
        // Missing keys give type -1, the name John and cooldown -1. A negative cooldown falls back
        // to the first entry of that type's cooldown array, which needs the stored type to be
        // known to RabbitDataManager.
        m_rabbitType = (RabbitTypes)(GameSaveManager.Singleton.GetInt(m_savePrefix + "_type", -1));
        m_rabbitName = GameSaveManager.Singleton.GetString(m_savePrefix + "_name", "John");
        m_rabbitCooldownInMinutes = GameSaveManager.Singleton.GetInt(m_savePrefix + "_cooldown", -1);
        if (m_rabbitCooldownInMinutes < 0)
        {
            m_rabbitCooldownInMinutes = RabbitDataManager.Singleton.GetRabbitData(m_rabbitType).m_CooldownTimeInMinutes[0];
        }
        m_rabbitSkills.LoadRabbitSkills();
        return m_rabbitType;
    }

    public RabbitTypes GetRabbitType()
    {
        return m_rabbitType;
    }

    public string GetRabbitName()
    {
        return m_rabbitName;
    }

    public int GetRabbitCooldown()
    {
        return m_rabbitCooldownInMinutes;
    }

    public RabbitSkillsController GetSkillsController()
    {
        return m_rabbitSkills;
    }

    public int GetRabbitShopPlaceID()
    {
        return m_shopPlaceID;
    }
}
