/*
 * Residential floor holding one rabbit slot and its floor problems, all saved under keys derived
 * from the floor's save prefix. InitializeFloor builds the rabbit prefix and a seeded random
 * interior; LoadFloor then restores the rabbit and the saved problems. Problems spawn as child
 * objects, and solving one sends XP to the rabbit through an XP carrier, adds XP to the player's
 * resources and rewrites the saved count. Work-mode calls reach the rabbit only while a rabbit
 * type is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ResidentialFloor : TowerFloor {

/// <summary>
/// -1 means no seed yet; any value from 0 up is a layout seed.
/// </summary>
int m_floorVisualSeed =-1;
bool m_randomizeVisual;
Transform m_floorVisual;
const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Floor;
string m_rabbitSavePrefix;
RabbitTypes m_rabbitType = RabbitTypes.None;

List<RabbitProblem> m_floorProblems = new List<RabbitProblem>();

public RectTransform[] m_addRabbitButtons;
public Transform m_placeForVisual;
public RabbitController m_rabbitController;
public RectTransform m_addRabbitButton;
public Transform m_roomInfoBase;

public Transform m_rewardPositionMin;
public Transform m_rewardPositionMax;

public RabbitXPCarrier m_xpCarrierPrefab;

/// <summary>
/// The rabbit stays hidden until AddRabbit or LoadRabbit finds one.
/// </summary>
void Awake ()
{
	m_rabbitController.gameObject.SetActive (false);
}

public override void SaveFloor()
{
    base.SaveFloor();

	SaveProblems ();

	// The seed is written only once a layout has been generated.
	if(m_floorVisualSeed >= 0)
	{
    	GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "Seed", m_floorVisualSeed);
    	GameSaveManager.Singleton.Resave();
	}
	// The type is written under the bare rabbit prefix; with no rabbit it is overwritten with -1,
	// which LoadRabbit also uses as its default.
	GameSaveManager.Singleton.SetInt (m_rabbitSavePrefix,(int)m_rabbitType);
	if(m_rabbitType != RabbitTypes.None)
		{
		if(m_rabbitController!= null)
               m_rabbitController.SaveRabbit (m_rabbitSavePrefix);
		}
	else 
		GameSaveManager.Singleton.SetInt (m_rabbitSavePrefix,-1);
}

void SaveProblems ()
{
	// Saves the count, then each problem's ID under "<prefix>_<index>problem".
	GameSaveManager.Singleton.SetInt (m_floorSavePrefix + "_numberOfFloorProblems", m_floorProblems.Count);
	for (int i=0; i<m_floorProblems.Count; i++) 
		{
		GameSaveManager.Singleton.SetInt (m_floorSavePrefix + "_" + i.ToString()+ "problem", m_floorProblems [i].GetProblemID());
		}
}

public override void LoadFloor(int floorID)
{
	base.LoadFloor (floorID);
	LoadRabbit ();
    LoadProblems();
}

void LoadProblems ()
{
    int numberOfFloorProblems = GameSaveManager.Singleton.GetInt(m_floorSavePrefix + "_numberOfFloorProblems", 0);
    for (int i=0;  i < numberOfFloorProblems; i++)
    {
        int problemID = GameSaveManager.Singleton.GetInt(m_floorSavePrefix + "_" + i.ToString() + "problem", -1);
        // The count check skips indexes already in the list, so loading again does not duplicate
        // problems; -1 marks a missing ID.
        if(problemID != -1 && m_floorProblems.Count <= i)
        GenerateProblem(problemID);
    }
}

/// <summary>
/// The prefix is set before AddRabbit so the rabbit's own saves go under this floor's keys.
/// </summary>
public void AddRabbit(RabbitInShopData rabInShopData)
{
		m_rabbitType = rabInShopData.GetRabbitType();
		 m_rabbitController.gameObject.SetActive(true);
        m_rabbitController.SetRabbitPrefix(m_rabbitSavePrefix);
        m_rabbitController.AddRabbit(m_rabbitSavePrefix, rabInShopData, this);
        m_rabbitController.SaveRabbit(m_rabbitSavePrefix);
        m_addRabbitButton.gameObject.SetActive(false);
}

public void LoadRabbit ()
{
	// A missing key reads as -1; the rabbit is shown only when the cast value differs from None.
	m_rabbitType = (RabbitTypes)GameSaveManager.Singleton.GetInt (m_rabbitSavePrefix, -1);

		if (m_rabbitType != RabbitTypes.None) 
		{
		m_rabbitController.gameObject.SetActive(true);
            m_rabbitController.LoadRabbit(m_rabbitSavePrefix, m_rabbitType, this);
            m_addRabbitButton.gameObject.SetActive(false);
		}
}

public override void InitializeFloor (int floorID, FloorTypes floorType, int floorlvl, TowerFloorHolder floorHolder)
{
    base.InitializeFloor(floorID, floorType, floorlvl, floorHolder);
    m_randomizeVisual = FloorDataManager.Singleton.GetFloorData(floorType).m_randomVisualization;
    // Floor 3 gives "Floor_3Rabbit_"; this must be set before SetUpRabbit and any later
    // LoadRabbit.
    m_rabbitSavePrefix = m_floorSavePrefix + "Rabbit_";
    // Builds the interior only for floor types that ask for random visuals, and only if no seed is
    // held yet.
    if (m_randomizeVisual && m_floorVisualSeed < 0)
        SetFloorVisual();

    m_rabbitController.SetUpRabbit(m_rabbitSavePrefix, RabbitTypes.None, this);
}

/// <summary>
/// Overrides without calling base, so it repeats the prefix rebuild and also moves the rabbit
/// prefix before saving under the new ID.
/// </summary>
public override void UpdateFloorToNewPosition(int newFloorID)
{
    m_floorID = newFloorID;
    m_floorSavePrefix = "Floor_" + m_floorID.ToString();
    m_rabbitSavePrefix = m_floorSavePrefix + "Rabbit_";
    m_rabbitController.SetRabbitPrefix(m_rabbitSavePrefix);
    SaveFloor();
}

public void SetFloorVisual ()
{
    // A saved seed rebuilds the same layout every run; without one, a new seed is drawn and saved
    // at once.
    m_floorVisualSeed = GameSaveManager.Singleton.GetInt(m_floorSavePrefix + "Seed", -1);
    if (m_floorVisualSeed < 0)
    {
        m_floorVisualSeed = UnityEngine.Random.Range(0, int.MaxValue);
        GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "Seed", m_floorVisualSeed);
        GameSaveManager.Singleton.Resave();
    }
    // One seeded generator drives both the layout pick and the interior, so the call order must
    // stay the same for a seed to reproduce a floor.
    System.Random rndFloorVisual = new System.Random(m_floorVisualSeed);

    m_floorVisual = Instantiate(FloorVisualElementsManager.Singleton.GetFloorLayout(rndFloorVisual.Next()), m_placeForVisual, false);
    m_floorVisual.localPosition = Vector3.zero;
    m_floorVisual.GetComponent<FloorInteriorLayout>().GenerateFloorInterrior(m_floorLvl, rndFloorVisual, m_roomInfoBase);
}

public void RerollVisual ()
{
    // Clearing the saved seed makes SetFloorVisual draw and save a new one.
    m_floorVisualSeed = -1;
    GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "Seed", m_floorVisualSeed);
    GameSaveManager.Singleton.Resave();
    Destroy(m_floorVisual.gameObject);
    SetFloorVisual();
}


public RabbitController GetFloorRabbit ()
{
	if (m_rabbitController != null) 
	{
		return m_rabbitController;
	}
	return null;
}

public override void OnOpenDetailsWindow ()
{
    m_rabbitController.OnOpenDetailsWindow();
    UIManager.Singleton.OpenResidentialFloorDetails(this);
}

public virtual void OnCloseDetailsWindow ()
{   
    m_rabbitController.OnCloseDetailsWindow();
    m_floorHolder.OnCloseDetailsWindow();
}

#region workplace
public override void ChooseRabbitForWorkMode (Workplace workplace)
{
	if (m_rabbitType != RabbitTypes.None)
	{
            // ChooseRabbitForWorkMode runs once; both comparisons read its result.
            RabbitController.RabbitState rabbitState = m_rabbitController.ChooseRabbitForWorkMode(workplace);
            if (rabbitState == RabbitController.RabbitState.ReadyToWork)
            {
                TowerManager.Singleton.SetFloorToCenterCameraOn(transform, true);
            }
            else if (rabbitState == RabbitController.RabbitState.Tired)
            {
                TowerManager.Singleton.SetFloorToCenterCameraOn(transform, false);
            }

        }
    }

public override void EndChooseRabbitForWorkMode ()
{
       	if (m_rabbitType != RabbitTypes.None)
        {
            m_rabbitController.EndChooseRabbitForWorkMode();
        }
}
#endregion
public void ShowRabbitShop()
{
    UIManager.Singleton.OpenRabbitShop(this);
    
}
#region Problems
/// <summary>
/// Adds a problem only when the floor has none, so this path keeps at most one; its ID is saved at
/// slot 0 before the instance is made.
/// </summary>
public void GenerateProblem ()
{
    if (m_floorProblems.Count > 0)
        return;
    int problemID = RabbitsProblemsManager.Singleton.GetRandomProblemID();
    GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_" + m_floorProblems.Count.ToString() + "problem", problemID);

    GenerateProblem(problemID);
  
    GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_numberOfFloorProblems", m_floorProblems.Count);

   GameSaveManager.Singleton.Resave();
}

/// <summary>
/// Spawns the problem as a child at the floor's origin and gives it the list index it will occupy.
/// </summary>
private void GenerateProblem(int problemID)
{
    GameObject problemInstance = Instantiate(RabbitsProblemsManager.Singleton.GetRabbitProblem(problemID).gameObject, transform);
    problemInstance.transform.localPosition = Vector3.zero;
    RabbitProblem problem = problemInstance.GetComponent<RabbitProblem>();
    problem.Initialize(this, m_floorProblems.Count, problemID);
    m_floorProblems.Add(problem);
}

/// <summary>
/// problemID is used as the index into the problem list here. The XP carrier starts at the problem
/// position offset by -3 on z.
/// </summary>
public void ProblemSolved (Vector3 problemPos, int experienceToAdd, int problemID)
{

   
    RabbitXPCarrier xpCarrier =  Instantiate(m_xpCarrierPrefab, problemPos + new Vector3 (0, 0, -3), Quaternion.identity);
    xpCarrier.CarryXP(m_rabbitController, experienceToAdd);

	Destroy (m_floorProblems[problemID].gameObject);
    // Removing an entry shifts later problems down by one index.
    m_floorProblems.RemoveAt(problemID);

    Vector3 help = Vector3.Lerp(m_rewardPositionMin.position, m_rewardPositionMax.position, UnityEngine.Random.Range(0f, 1f));
    
    SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitIncreaseCurrency, 0);
    // The same amount also goes to the player's XP resource, up to its limit, with a visual effect
    // toward the XP counter.
    ResourceManager.Singleton.AddResource (experienceToAdd, ResourceManager.ResourcesTypes.XP, ResourceSourceCategory.Floor, "ProblemSolved", ResourceManager.AddMode.UpToLimt, true);
    ResourceManagerVisual.Singleton.VisualizeEarn(gameObject, ResourceManagerVisual.Singleton.GetTargetCollectPosition(ResourceManager.ResourcesTypes.XP), ResourceManager.ResourcesTypes.XP, experienceToAdd);

    GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_numberOfFloorProblems", m_floorProblems.Count);

    GameSaveManager.Singleton.Resave();
}
#endregion

public override bool GetIfRabbitOnFloor()
{
    if (m_rabbitType == RabbitTypes.None)
        return false;
    return true;    
}
}
