/*
 * Keeps a rabbit's three skills, its level and its experience, and mirrors them to GameSaveManager
 * under keys built from a save prefix. The prefix comes from the attached RabbitController when
 * there is one, otherwise from the string given to the constructor. New rabbits get one primary
 * skill from their RabbitData plus secondary skills of resource types the rabbit does not yet
 * hold, and LoadRabbitSkills restores saved ones. Experience gained in AddExperienceToRabbit feeds
 * LvlUpRabbit, which raises skill levels, saves, and refreshes the personal info panel, the
 * residential UI and the level-up window.
 */
using UnityEngine;
using System.Collections.Generic;

public class RabbitSkillsController
{
	public int RabbitSkillsCount { get { return m_rabbitSkills.Count; } }
	
	int m_rabbitExp = 0;
	int m_rabbitLevel = 1;
	/// <summary>
	/// Used only as the divisor in GetRabbitLevelProgress.
	/// </summary>
	int m_expNeededForNextLevel = 5;
    public const int c_expNeededToLevelUp = 5;
	string m_rabbitName;

    /// <summary>
    /// Number of skill slots LoadRabbitSkills reads back, whatever number was saved.
    /// </summary>
    const int c_maxSkills = 3;

    RabbitController m_rabbitController;
    RabbitPersonalInfo m_rabbitPersonalInfo;
    string m_savePrefix;
    List<RabbitSkill> m_rabbitSkills;

	#region ConstrucctorsAndReinitialize
	/// <summary>
	/// Wraps an existing skill list as it is; no controller, prefix or name is set, so nothing is
	/// loaded or saved here.
	/// </summary>
	public RabbitSkillsController (List<RabbitSkill> skillList)
    {
        m_rabbitSkills = skillList;
	}

	/// <summary>
	/// Takes the name from the controller; the skill list stays null until NewRabbitSkills or
	/// LoadRabbitSkills fills it.
	/// </summary>
	public RabbitSkillsController (RabbitController rabbitContr, RabbitPersonalInfo rabbitPersonalInfo) 	// for preview during purchase
	{
        m_rabbitController = rabbitContr;
		m_rabbitPersonalInfo = rabbitPersonalInfo;
        m_rabbitName = m_rabbitController.GetRabbitName();
	}

	/// <summary>
	/// Works without a controller, so SavePrefix returns the string given here.
	/// </summary>
	public RabbitSkillsController (string savePrefix, string name)
	{
        m_rabbitController = null;
        m_savePrefix = savePrefix;
        m_rabbitName = name;
	}

    /// <summary>
    /// Save keys are this prefix followed by "_", the slot index and "skillLevel" or "skillType",
    /// or by "_rabbitLevel" and "_rabbitExp"; slot 1 of prefix P gives "P_1skillLevel".
    /// </summary>
    string SavePrefix
    {
        get
        {
            if (m_rabbitController == null)
                return m_savePrefix;
            return m_rabbitController.GetRabbitSavePrefix();
        }
    }

	/// <summary>
	/// Attaching the controller switches SavePrefix to the controller's prefix, so the skills,
	/// level and experience already held in memory are then written under that new prefix before
	/// the info panel is refreshed.
	/// </summary>
	public void ReInitializeBoughtRabbit (RabbitController rabbitContr, RabbitPersonalInfo rabbitPersonalInfo)
	{
		m_rabbitController = rabbitContr;
		m_rabbitPersonalInfo = rabbitPersonalInfo;
        m_rabbitName = m_rabbitController.GetRabbitName();

		SaveRabbitSkills ();

        if(m_rabbitPersonalInfo!=null)
            m_rabbitPersonalInfo.SetUp (m_rabbitController.GetRabbitName(), m_rabbitExp, m_rabbitLevel);
	}
	#endregion

	/// <summary>
	/// Starts from an empty list so RandomizeSkillsForRabbit builds from scratch, then writes the
	/// skill keys and sets up the info panel; the level and experience keys are not written here.
	/// </summary>
	public void NewRabbitSkills (RabbitTypes rabType)
	{
        m_rabbitSkills = new List<RabbitSkill>();
		RandomizeSkillsForRabbit (rabType);

		for (int i = 0; i < m_rabbitSkills.Count; i++) 
		{
			GameSaveManager.Singleton.SetInt (SavePrefix + "_" + i.ToString () + "skillLevel", m_rabbitSkills [i].m_skillLevel);
			GameSaveManager.Singleton.SetInt (SavePrefix + "_" + i.ToString () + "skillType", (int)m_rabbitSkills [i].m_skillType);
		}
		GameSaveManager.Singleton.Resave ();

        if (m_rabbitPersonalInfo != null)
            m_rabbitPersonalInfo.SetUp (m_rabbitController.GetRabbitName(), m_rabbitExp, m_rabbitLevel);
	}

    public void LoadRabbitSkills()
    {
        m_rabbitSkills = new List<RabbitSkill>();
        // Always builds c_maxSkills entries; a missing key gives level 1 and the resource type
        // whose value is 1.
        for (int i = 0; i < c_maxSkills; i++)
        {
            RabbitSkill rabSkill = new RabbitSkill();
            rabSkill.m_skillLevel = GameSaveManager.Singleton.GetInt(SavePrefix + "_" + i.ToString() + "skillLevel", 1);
            rabSkill.m_skillType = (ResourceManager.ResourcesTypes)GameSaveManager.Singleton.GetInt(SavePrefix + "_" + i.ToString() + "skillType", 1);
            m_rabbitSkills.Add(rabSkill);
        }
        m_rabbitLevel = GameSaveManager.Singleton.GetInt(SavePrefix + "_rabbitLevel", 1); ;
        m_rabbitExp = GameSaveManager.Singleton.GetInt(SavePrefix + "_rabbitExp", 0);

        // The name is refreshed only when a controller is attached.
        if (m_rabbitController != null)
            m_rabbitName = m_rabbitController.GetRabbitName();

        // The panel is set only on instances built with a controller or given one by
        // ReInitializeBoughtRabbit.
        if (m_rabbitPersonalInfo != null)
            m_rabbitPersonalInfo.SetUp(m_rabbitController.GetRabbitName(), m_rabbitExp, m_rabbitLevel);
    }

	/// <summary>
	/// Writes every slot, then level and experience, and flushes once with Resave.
	/// </summary>
	public void SaveRabbitSkills ()
	{
		for (int i = 0; i < m_rabbitSkills.Count; i++) 
		{
            GameSaveManager.Singleton.SetInt(SavePrefix + "_" + i.ToString() + "skillLevel", m_rabbitSkills [i].m_skillLevel);
            GameSaveManager.Singleton.SetInt(SavePrefix + "_" + i.ToString() + "skillType", (int)m_rabbitSkills [i].m_skillType);
		}
       
        GameSaveManager.Singleton.SetInt(SavePrefix + "_rabbitLevel", m_rabbitLevel);
        GameSaveManager.Singleton.SetInt(SavePrefix + "_rabbitExp", m_rabbitExp);


		GameSaveManager.Singleton.Resave ();
	}

	/// <summary>
	/// Replaces the list with a single primary skill: its level is drawn from min to max inclusive,
	/// because integer Random.Range excludes its upper bound (min 2, max 4 gives 2, 3 or 4), and
	/// its type is picked from the rabbit data's primary choices.
	/// </summary>
	void CreateSkillsListWithPrimarySkill (RabbitTypes rabType)
	{

	RabbitData rabdata = RabbitDataManager.Singleton.GetRabbitData (rabType);
        m_rabbitSkills = new List<RabbitSkill>();

	RabbitSkill rabSkill = new RabbitSkill();

	rabSkill.m_skillLevel = Random.Range (rabdata.m_minSkillLevel,rabdata.m_maxSkillLevel+1);
	rabSkill.m_skillType = rabdata.m_possiblePrimarySkills [Random.Range(0,rabdata.m_possiblePrimarySkills.Length)];
	m_rabbitSkills.Add (rabSkill);
	}

	/// <summary>
	/// Draws a random office resource type that no current skill already has.
	/// </summary>
	ResourceManager.ResourcesTypes RandomizeNextSkillTypeForRabbit ()
	{	
		ResourceManager.ResourcesTypes skillTpe = ResourceManager.Singleton.GetRandomOfficeResource ();


		bool foundUniqeTpe = false;
		int i = 0;
		int maxIterator = 50;

		// Each pass scans all skills; on a clash it draws a new type and rescans, for at most 50
		// passes.
		while (!foundUniqeTpe && i < maxIterator) 
		{
			i++;
			foundUniqeTpe = true;
		for (int j = 0; j < m_rabbitSkills.Count; j++) 
		{
			if (skillTpe == m_rabbitSkills [j].m_skillType) 
				{
					skillTpe = ResourceManager.Singleton.GetRandomOfficeResource ();
					foundUniqeTpe = false;
				break;
				}
			}

		}


		// Reached whenever the cap is hit, including when the last pass found a unique type, in
		// which case nothing below changes it. Otherwise up to 7 rounds step the enum value up by
		// one on each clash, so a clash at value 4 moves to 5; the type is returned as it stands
		// after these rounds.
		if (i >= maxIterator) 
		{
			for (int k = 0; k < 7; k++)
			{
                for (int j = 0; j < m_rabbitSkills.Count; j++)
                {
                    if (skillTpe == m_rabbitSkills[j].m_skillType)
                    {
                        skillTpe = skillTpe + 1;
                        foundUniqeTpe = false;
                        break;
                    }
                }
			}
		}

		return skillTpe;
	}

	/// <summary>
	/// Fills the list to three skills: after the primary, the loop adds only at indexes at or past
	/// the current count, so indexes 1 and 2 get secondary skills with inclusive levels from the
	/// rabbit data. All slots are then written and saved.
	/// </summary>
	public void RandomizeSkillsForRabbit (RabbitTypes rabbitType)
	{
		CreateSkillsListWithPrimarySkill (rabbitType);
		RabbitData rabData = RabbitDataManager.Singleton.GetRabbitData (rabbitType);

        for (int i = 0; i < 3; i++) 
		{
            RabbitSkill rabSkill = new RabbitSkill();

            if (i >= m_rabbitSkills.Count)
            {
                rabSkill.m_skillType = RandomizeNextSkillTypeForRabbit();
                rabSkill.m_skillLevel = Random.Range(rabData.m_minSecondarySkillLevel, rabData.m_maxSecondarySkillLevel + 1);

                m_rabbitSkills.Add(rabSkill);
            }
		}

		for (int i = 0; i < m_rabbitSkills.Count; i++) 
		{
			GameSaveManager.Singleton.SetInt (SavePrefix + "_" + i.ToString () + "skillLevel", m_rabbitSkills [i].m_skillLevel);
			GameSaveManager.Singleton.SetInt (SavePrefix + "_" + i.ToString () + "skillType", (int)m_rabbitSkills [i].m_skillType);
		}
		GameSaveManager.Singleton.Resave ();

	}

	/// <summary>
	/// Reaching 5 points levels up once and keeps the surplus: 3 held plus 4 gained gives 7, so
	/// experience becomes 2 and the level rises by one. The clamp caps the kept surplus at the
	/// amount just gained. Level and experience are saved after LvlUpRabbit has run.
	/// </summary>
	public void AddExperienceToRabbit (int experience)
	{
		if (experience + m_rabbitExp >= 5) 
		{
			m_rabbitExp = Mathf.Clamp ((experience + m_rabbitExp) - 5, 0, experience);
			LvlUpRabbit ();
		} 
		else 
		{
			m_rabbitExp = experience + m_rabbitExp;
		}

        GameSaveManager.Singleton.SetInt(SavePrefix + "_rabbitLevel", m_rabbitLevel);
        GameSaveManager.Singleton.SetInt(SavePrefix + "_rabbitExp", m_rabbitExp);
		GameSaveManager.Singleton.Resave ();

		// The personal info panel is used without a null check here, so it must be set before
		// experience is added.
		m_rabbitPersonalInfo.SetUp (m_rabbitName, m_rabbitExp, m_rabbitLevel);
	}

    /// <summary>
    /// Raises the rabbit level by one. Slot 0 gains a level every time; the other slots gain one
    /// only when the new level is a multiple of 3, so going from level 2 to 3 raises all three
    /// skills.
    /// </summary>
    private void LvlUpRabbit()
    {
        int deltaLvl = 1;
        m_rabbitLevel += 1;

        // Holds the levels from before the increase for the level-up window; sized for three
        // slots.
        int[] formerLvl = new int[3];

        for (int i = 0; i < m_rabbitSkills.Count; i++)
        {
            formerLvl[i] = m_rabbitSkills[i].m_skillLevel;
            if (i == 0)
            {
                m_rabbitSkills[i].m_skillLevel = m_rabbitSkills[i].m_skillLevel + deltaLvl;
                GameSaveManager.Singleton.SetInt(SavePrefix + "_" + i.ToString() + "skillLevel", m_rabbitSkills[i].m_skillLevel);
            }
            else
            {
                if (m_rabbitLevel % 3 == 0)
                {
                    m_rabbitSkills[i].m_skillLevel = m_rabbitSkills[i].m_skillLevel + deltaLvl;
                    GameSaveManager.Singleton.SetInt(SavePrefix + "_" + i.ToString() + "skillLevel", m_rabbitSkills[i].m_skillLevel);
                }
            }
        }
        PlayerAnalyticsManager.Singleton.OnRabbitLvlUp(m_rabbitLevel);
        GameSaveManager.Singleton.SetInt(SavePrefix + "_rabbitLevel", m_rabbitLevel);

        GameSaveManager.Singleton.Resave();
        m_rabbitPersonalInfo.SetUp(m_rabbitName, m_rabbitExp, m_rabbitLevel);
        // Uses the controller without a null check, so levelling up needs an instance built with a
        // controller or given one by ReInitializeBoughtRabbit.
        m_rabbitController.GetRabbitResidentialUI.RefreshRabbitStats();

        UIManager.Singleton.OpenRabbitLevelUpWindow(m_rabbitController, formerLvl);
    }

    /// <summary>
    /// Returns the level of the first skill of that type, or 0 when the rabbit has no such skill.
    /// </summary>
    public int GetSkillLevelForReasourceType(ResourceManager.ResourcesTypes restype)
    {
        for(int i = 0; i < m_rabbitSkills.Count; i++)
        {
            if(restype == m_rabbitSkills[i].m_skillType)
            {
                return m_rabbitSkills[i].m_skillLevel;
            }
        }
        return 0;
    }
	#region  gettersAndSetters

    /// <summary>
    /// An index outside the list gives None.
    /// </summary>
    public ResourceManager.ResourcesTypes GetRabbitSkillType(int skillNr)
    {
        if (skillNr >= 0 && skillNr < m_rabbitSkills.Count)
            return m_rabbitSkills[skillNr].m_skillType;
        return ResourceManager.ResourcesTypes.None;
    }

    /// <summary>
    /// An index outside the list gives -1.
    /// </summary>
    public int GetRabbitSkillLevel(int skillNr)
    {
        if (skillNr >= 0 && skillNr < m_rabbitSkills.Count)
            return m_rabbitSkills[skillNr].m_skillLevel;
        return -1;
    }

	public int GetRabbitLevel()
	{
		return (m_rabbitLevel);
	}
    /// <summary>
    /// With 5 points needed, 3 points of experience give 0.6.
    /// </summary>
    public float GetRabbitLevelProgress()
    {
        return ((float)m_rabbitExp /(float)m_expNeededForNextLevel);
        
    }

    /// <summary>
    /// Leaves everything unchanged if any slot already has this type, including the slot at index
    /// itself, so passing a skill's own type cannot change its level. An index outside the list
    /// throws on the first line.
    /// </summary>
    public void SetRabbitSkill(ResourceManager.ResourcesTypes skillTpe, int level, int index)
    {
        ResourceManager.ResourcesTypes formerSkillTpe = m_rabbitSkills[index].m_skillType;
        foreach (RabbitSkill skill in m_rabbitSkills)
        {
            if (skill.m_skillType == skillTpe) //only one skill of the same type allowed
                return;
        }

        m_rabbitSkills[index].m_skillType = skillTpe;
        m_rabbitSkills[index].m_skillLevel = level;
    }
	#endregion

    #region internal classes
    /// <summary>
    /// Plain mutable holder; the list stores references, so changes made through a returned entry
    /// alter the stored skill.
    /// </summary>
    public class RabbitSkill
    {
        public int m_skillLevel;
        public ResourceManager.ResourcesTypes m_skillType;
        public RabbitSkill()
        {

        }
        public RabbitSkill(int skillLevel, ResourceManager.ResourcesTypes tpe)
        {
            m_skillLevel = skillLevel;
            m_skillType = tpe;
        }
    }

    #endregion
}
