/*
 * Inspector-set definition of one kind of rabbit, grouping its price, skill choices and level
 * bounds, production needs, the company level it requires, and its visual prefab path; it holds no
 * logic.
 */
using UnityEngine;

public class RabbitData : ScriptableObject {
    public RabbitDataManager.RabbitTiers                m_rabbitTier;
    public string                                       m_rabbitNameLocalizedID;
    public RabbitTypes                                  m_rabbitType;
    public int                                          m_rabbitResourcePrice;
    public ResourceManager.ResourcesTypes               m_rabbitResourcePriceType;
    public RabbitDataManager.RabbitSex                  m_rabbitSex;
    public ResourceManager.ResourcesTypes[]             m_possiblePrimarySkills;
    public int                                          m_minSkillLevel;
    public int                                          m_maxSkillLevel;
    public int                                          m_minSecondarySkillLevel;
    public int                                          m_maxSecondarySkillLevel;
    public int[]                                        m_CooldownTimeInMinutes;
    public ResourceManager.ResourcesTypes               m_productionInputType;
    public int                                          m_productionInput;
    /// <summary>
    /// Newly created assets start at 1 here and in the upgrade cost step; the inspector value
    /// overrides both.
    /// </summary>
    public int                                          m_minCompanyLevelRequired = 1;
    public string                                       m_stringToRabbitVisualPrefab;
    public int                                          m_upgradeCostPerLvl = 1;
}
