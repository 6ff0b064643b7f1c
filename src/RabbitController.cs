/*
 * Runs one rabbit's work cycle and keeps it in the save data under a per-rabbit key prefix. The
 * cycle is a state machine: ReadyToWork, then Working, then WorkDone, then Tired, then back to
 * ReadyToWork. Workplaces move the rabbit in with SendRabbitToWorkplace and out with
 * SendRabbitHomeFromWorkplace. Update advances the timed states only while server time is synced.
 * Each state change is written to the save, resaved, and pushed to the residential UI and the
 * visual controller, so AddRabbit or LoadRabbit must create the visual before any state change
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RabbitController : MonoBehaviour
{
    #region ENUM

    /// <summary>
    /// Each state is stored in the save as its int value under "_state", so reordering or
    /// renumbering these members changes what existing saves load into.
    /// </summary>
    public enum RabbitState { None = -1, ReadyToWork = 0, Working, WorkDone, Tired, Count }

    #endregion

    #region FIELDS

    private string m_rabbitName;
    private RabbitTypes m_rabbitType = RabbitTypes.None;

    [SerializeField]
    private Transform m_rabbitHomePlace;

    /// <summary>
    /// Parent of the instantiated visual prefab; this transform is moved between the home place and
    /// a workplace slot and reset to local zero each time.
    /// </summary>
    public Transform m_rabbitVisuals;

    public RabbitPersonalInfo m_rabbitPersonalInfo;
    public RabbitResidentialUI m_rabbitResidentialUI;

    private RabbitVisController m_rabbitVisual;
    private RabbitSkillsController m_rabbitSkills;

    public GameObject m_glowParticlePrefab;

    /// <summary>
    /// Changed only through the Start*State methods or restored directly in LoadRabbit.
    /// </summary>
    private RabbitState m_rabbitState;

    private float m_productionTime = 0;

    /// <summary>
    /// Rest length in minutes that was last used; LoadRabbit reads -1 when no value is saved.
    /// </summary>
    private int m_rabbitTiredCooldownTimeInMinutes;

    private ResourceManager.ResourcesTypes m_productionInputType;
    private int m_productionInput;

    /// <summary>
    /// Every save key for this rabbit is built as this prefix plus a suffix such as "_state" or
    /// "_rabbitName"; the bare prefix key holds the rabbit type.
    /// </summary>
    private string m_rabbitSavePrefix;

    private bool m_haltedProductionFullStorage = false;
    private DateTime m_haltedProductionDate;

    /// <summary>
    /// At most one pending deferred send-home is kept; a new request stops the old one.
    /// </summary>
    private Coroutine m_sendRabbitHomeFromWorkplaceCoroutine;

    private ResidentialFloor m_rabbitFloor;

    private DateTime m_endOfTiredCooldown;
    /// <summary>
    /// Working and Tired both persist their end time under the same "_endOfCurrentTimer" key, so
    /// only one of these two is saved at a time.
    /// </summary>
    private DateTime m_endOfWorkTime;

    private Workplace m_currentWorkplace;

    private int m_currentWorkplaceFloorID;
    private int m_currentWorkplaceID;
    #endregion

    #region PROPERTIES

    public RabbitPersonalInfo PersonalInfo
    {
        get { return m_rabbitPersonalInfo; }

    }

    #endregion

    #region TOUCH

    private void Awake()
    {
        // Gives the UI a back reference so its buttons can read the state and trigger instant
        // rest.
        m_rabbitResidentialUI.SetRabbitController(this);
    }



    #endregion

    #region CUSTOMIZE STATE

    public RabbitState GetRabbitState
    {
        get { return m_rabbitState; }
    }

    private void Update()
    {
        // No state advances without server time, so timers are never compared against an unsynced
        // clock.
        if (TimeManagerTD.Singleton.IsTimeSyncedWithServer == false)
        {
            return;
        }

        // The ReadyToWork and WorkDone updates do nothing; those states are left only through
        // SendRabbitToWorkplace and SendRabbitHomeFromWorkplace.
        switch (m_rabbitState)
        {
            case RabbitState.ReadyToWork:
                UpdateReadyToWorkState();
                break;

            case RabbitState.Working:
                UpdateWorkingState();
                break;

            case RabbitState.WorkDone:
                UpdateWorkDoneState();
                break;

            case RabbitState.Tired:
                UpdateTiredState();
                break;
        }
    }

    /// <summary>
    /// Each Start*State method follows the same pattern: set the state, write "_state", propagate
    /// it to the UI and visual, and resave.
    /// </summary>
    private void StartReadyToWorkState()
    {
        m_rabbitState = RabbitState.ReadyToWork;
        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_state", (int)m_rabbitState);
        PropagateRabbitState();
        GameSaveManager.Singleton.Resave();
    }
    private void UpdateReadyToWorkState()
    {
    }
    private void EndReadyToWorkState()
    {
        StartWorkingState();
    }

    private void StartWorkingState()
    {
        m_rabbitState = RabbitState.Working;

        PropagateRabbitState();

        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_state", (int)m_rabbitState);
        GameSaveManager.Singleton.Resave();
    }
    /// <summary>
    /// Working lasts only until the next synced Update, which moves the rabbit straight on to
    /// WorkDone.
    /// </summary>
    private void UpdateWorkingState()
    {
        EndWorkingState();
    }
    private void EndWorkingState()
    {
        StartWorkDoneState();
    }

    private void StartWorkDoneState()
    {
        m_rabbitState = RabbitState.WorkDone;

        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_state", (int)m_rabbitState);

        PropagateRabbitState();

        GameSaveManager.Singleton.Resave();
    }
    private void UpdateWorkDoneState()
    {
    }
    private void EndWorkDoneState(int restTime)
    {
        StartTiredState(restTime);
    }

    /// <summary>
    /// The cooldown end time is set before the state becomes Tired, so the first UpdateTiredState
    /// already compares against the new deadline.
    /// </summary>
    private void StartTiredState(int restTime)
    {
        SetTiredCooldownTimer(restTime);

        m_rabbitState = RabbitState.Tired;
        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_state", (int)m_rabbitState);

        PropagateRabbitState();

        GameSaveManager.Singleton.Resave();
    }
    /// <summary>
    /// While the cooldown runs, the UI countdown is refreshed every frame; once the current time
    /// reaches m_endOfTiredCooldown, the rabbit becomes ReadyToWork.
    /// </summary>
    private void UpdateTiredState()
    {
        if (TimeManagerTD.Singleton.IsTimeSyncedWithServer == false)
        {
            return;
        }

        if (TimeManagerTD.Singleton.GetCurrDateTime() < m_endOfTiredCooldown)
        {
            m_rabbitResidentialUI.UpdateTiredCooldownTimer(m_endOfTiredCooldown, m_rabbitTiredCooldownTimeInMinutes);
        }
        else
        {
            EndTiredState();
        }
    }
    private void EndTiredState()
    {
        StartReadyToWorkState(); 
    }
    #endregion

    /// <summary>
    /// Requires m_rabbitVisual to exist; a state change before a visual is instantiated would fail
    /// here.
    /// </summary>
    private void PropagateRabbitState()
    {
        m_rabbitResidentialUI.RabbitStateChangedState(m_rabbitState);
        m_rabbitVisual.ChangeState(m_rabbitState);
    }

    #region MOVERABBIT

    /// <summary>
    /// Only reparents the visual and records and saves the workplace IDs, without changing state;
    /// SendRabbitToWorkplace adds the move to Working.
    /// </summary>
    public void MoveRabbitToWorkplace(Transform placeForRabbit, Workplace workplace, int workplaceID, int workplacefloorID)
    {
        m_rabbitVisuals.transform.parent = placeForRabbit.transform;
        m_rabbitVisuals.transform.localPosition = Vector3.zero;

        m_currentWorkplaceID = workplaceID;
        m_currentWorkplaceFloorID = workplacefloorID;

        m_currentWorkplace = workplace;

        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_currentWorkplaceID", m_currentWorkplaceID);
        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_currentWorkplaceFloorID", m_currentWorkplaceFloorID);

        GameSaveManager.Singleton.Resave();
    }

    /// <summary>
    /// Moves the rabbit into Working whatever its current state, so callers must only send
    /// ReadyToWork rabbits.
    /// </summary>
    public void SendRabbitToWorkplace(Transform placeForRabbit, Workplace workplace, int workplaceID, int workplacefloorID)
    {
        MoveRabbitToWorkplace(placeForRabbit, workplace, workplaceID, workplacefloorID);

        EndReadyToWorkState();
    }

    /// <summary>
    /// The rest period is stamped from server time, so without sync the whole send-home is deferred
    /// to a coroutine instead of being done with a wrong clock.
    /// </summary>
    public void SendRabbitHomeFromWorkplace(int restTime)
    {
        if (TimeManagerTD.Singleton.IsTimeSyncedWithServer == false)
        {
            if (m_sendRabbitHomeFromWorkplaceCoroutine != null)
            {
                StopCoroutine(m_sendRabbitHomeFromWorkplaceCoroutine);
            }

            m_sendRabbitHomeFromWorkplaceCoroutine = StartCoroutine(SendRabbitHomeFromWorkplaceCoroutine(restTime));
            return;
        }

        // The rabbit goes through WorkDone to Tired here, and then the floor is asked to generate
        // a problem.
        EndWorkDoneState(restTime);

        m_rabbitFloor.GenerateProblem();

        m_rabbitVisuals.transform.parent = m_rabbitHomePlace;
        m_rabbitVisuals.transform.localPosition = Vector3.zero;

        m_currentWorkplace = null;
    }

    /// <summary>
    /// Polls every 0.2 s until time is synced and then reruns the send-home with the same rest
    /// time.
    /// </summary>
    private IEnumerator SendRabbitHomeFromWorkplaceCoroutine(int restTime)
    {
        while (TimeManagerTD.Singleton.IsTimeSyncedWithServer == false)
        {
            yield return new WaitForSeconds(0.2f);
        }

        SendRabbitHomeFromWorkplace(restTime);

        m_sendRabbitHomeFromWorkplaceCoroutine = null;
    }

    /// <summary>
    /// The rest ends at the current server time plus restTime minutes; for example, restTime 30 at
    /// 10:00 gives 10:30. Both the minutes and the end time are saved.
    /// </summary>
    private void SetTiredCooldownTimer(int restTime)
    {
        if (TimeManagerTD.Singleton.IsTimeSyncedWithServer == false)
        {
            return;
        }

        m_rabbitTiredCooldownTimeInMinutes = restTime;
        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_rabbitCooldown", m_rabbitTiredCooldownTimeInMinutes);

        m_endOfTiredCooldown = TimeManagerTD.Singleton.GetCurrDateTime() + new TimeSpan(0, restTime, 0);
        PeriodicFeatureTimerCharges.SaveDateTimeNoResave(m_rabbitSavePrefix + "_endOfCurrentTimer", m_endOfTiredCooldown);

        GameSaveManager.Singleton.Resave();
    }

    /// <summary>
    /// Jumps straight to ReadyToWork; the stored end time is left as is, and the Tired state is no
    /// longer checked.
    /// </summary>
    public void InstantRestRabbit()
    {
        EndTiredState();
    }

    #endregion

    /// <summary>
    /// Creates a fresh skills controller; AddRabbit replaces it with the one from the shop data.
    /// </summary>
    public void SetUpRabbit(string rabbitSavePrefix, RabbitTypes rabbitTpe, ResidentialFloor residentialfloor)
    {
        m_rabbitFloor = residentialfloor;

        m_rabbitType = rabbitTpe;

        m_rabbitSavePrefix = rabbitSavePrefix;

        m_rabbitSkills = new RabbitSkillsController(this, m_rabbitPersonalInfo);
    }

    public void SetRabbitPrefix(string rabbitSavePrefix)
    {
        m_rabbitSavePrefix = rabbitSavePrefix; 
    }

    /// <summary>
    /// Sets up a newly bought rabbit: it takes its name and skills from the shop data, builds the
    /// visual, and starts in ReadyToWork, which also saves and resaves.
    /// </summary>
    public void AddRabbit(string rabbitSavePrefix, RabbitInShopData rabInShopData, ResidentialFloor rabbitFloor)
    {
        // Clean old rabbit
        if (m_rabbitVisual != null)
        {
            Destroy(m_rabbitVisual.gameObject);
        }

        SetUpRabbit(rabbitSavePrefix, rabInShopData.GetRabbitType(), rabbitFloor);

        LoadRabbitData();

        m_rabbitName = rabInShopData.GetRabbitName();

        m_rabbitSkills = rabInShopData.GetSkillsController();

        m_rabbitSkills.ReInitializeBoughtRabbit(this, m_rabbitPersonalInfo);

        // The prefab path for the rabbit type is loaded from Resources and placed under
        // m_rabbitVisuals.
        GameObject newRabbitVisual = (GameObject)Instantiate(Resources.Load(RabbitDataManager.Singleton.GetRabbitVisualPrefabString(m_rabbitType)), m_rabbitVisuals.transform);

        newRabbitVisual.transform.localPosition = Vector3.zero;
        m_rabbitVisual = newRabbitVisual.GetComponent<RabbitVisController>();

        GameSaveManager.Singleton.SetString(m_rabbitSavePrefix + "_rabbitName", m_rabbitName);

        // Must come after m_rabbitVisual is assigned, because the state change propagates to the
        // visual.
        StartReadyToWorkState();
    }

    /// <summary>
    /// Restores a saved rabbit. Name, cooldown, skills and state come from the save, and a rabbit
    /// that was Working or WorkDone is handed back to its saved workplace.
    /// </summary>
    public void LoadRabbit(string rabbitSavePrefix, RabbitTypes rabbitTpe, ResidentialFloor rabbitFloor)
    {
        // Clean old rabbit
        if (m_rabbitVisual != null)
        {
            Destroy(m_rabbitVisual.gameObject);
        }

        SetUpRabbit(rabbitSavePrefix, rabbitTpe, rabbitFloor);

        // Missing keys fall back to the name "John" and a cooldown of -1.
        m_rabbitName = GameSaveManager.Singleton.GetString(m_rabbitSavePrefix + "_rabbitName", "John");
        m_rabbitTiredCooldownTimeInMinutes = GameSaveManager.Singleton.GetInt(m_rabbitSavePrefix + "_rabbitCooldown", -1);

        LoadRabbitData();

        m_rabbitSkills.LoadRabbitSkills();

        GameObject newRabbitVisual = (GameObject)Instantiate(Resources.Load(RabbitDataManager.Singleton.GetRabbitVisualPrefabString(m_rabbitType)), m_rabbitVisuals.transform);

        newRabbitVisual.transform.localPosition = Vector3.zero;
        m_rabbitVisual = newRabbitVisual.GetComponent<RabbitVisController>();

        // The state is assigned directly instead of through Start*State, so loading neither
        // rewrites the state nor restarts a Tired cooldown; the saved end time is used instead.
        m_rabbitState = (RabbitState)GameSaveManager.Singleton.GetInt(m_rabbitSavePrefix + "_state", (int)RabbitState.ReadyToWork);

        if (m_rabbitState == RabbitState.Tired)
        {
            m_endOfTiredCooldown = PeriodicFeatureTimerCharges.LoadDateTime(m_rabbitSavePrefix + "_endOfCurrentTimer");
        }
        else if (m_rabbitState == RabbitState.Working)
        {
            m_endOfWorkTime = PeriodicFeatureTimerCharges.LoadDateTime(m_rabbitSavePrefix + "_endOfCurrentTimer");
        }
        
        // The visual was created just above, so propagation is possible here.
        PropagateRabbitState();

        if (m_rabbitState == RabbitState.Working || m_rabbitState == RabbitState.WorkDone)
        {
            // The workplace IDs default to 0 when absent from the save.
            m_currentWorkplaceID = GameSaveManager.Singleton.GetInt(m_rabbitSavePrefix + "_currentWorkplaceID", 0);
            m_currentWorkplaceFloorID = GameSaveManager.Singleton.GetInt(m_rabbitSavePrefix + "_currentWorkplaceFloorID", 0);

            TowerManager.Singleton.SendRabbitToLoadedWorkplace(this, m_currentWorkplaceFloorID, m_currentWorkplaceID);
        }

        
    }

    public void SaveRabbit(string rabbitSavePrefix)
    {
        SetRabbitPrefix(rabbitSavePrefix);

        // The bare prefix key stores the rabbit type, separate from the suffixed keys.
        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix, (int)m_rabbitType);
        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_state", (int)m_rabbitState);
        GameSaveManager.Singleton.SetString(m_rabbitSavePrefix + "_rabbitName", m_rabbitName);
        GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_rabbitCooldown", m_rabbitTiredCooldownTimeInMinutes);

        if (m_rabbitState == RabbitState.Tired)
        {
            PeriodicFeatureTimerCharges.SaveDateTimeNoResave(m_rabbitSavePrefix + "_endOfCurrentTimer", m_endOfTiredCooldown);
        }
        else if (m_rabbitState == RabbitState.Working)
        {
            PeriodicFeatureTimerCharges.SaveDateTimeNoResave(m_rabbitSavePrefix + "_endOfCurrentTimer", m_endOfWorkTime);
        }

        // Workplace IDs are only needed to re-attach rabbits that are at a workplace.
        if (m_rabbitState == RabbitState.Working || m_rabbitState == RabbitState.WorkDone)
        {
            GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_currentWorkplaceID", m_currentWorkplaceID);
            GameSaveManager.Singleton.SetInt(m_rabbitSavePrefix + "_currentWorkplaceFloorID", m_currentWorkplaceFloorID);
        }

        m_rabbitSkills.SaveRabbitSkills();

        GameSaveManager.Singleton.Resave();
    }

    /// <summary>
    /// If no data exists for the type, the previous production input values stay unchanged.
    /// </summary>
    public void LoadRabbitData()
    {
        RabbitData rabbitData = RabbitDataManager.Singleton.GetRabbitData(m_rabbitType);

        if (rabbitData != null)
        {
            m_productionInputType = rabbitData.m_productionInputType;
            m_productionInput = rabbitData.m_productionInput;
        }
    }

    public void WorkplaceUpdatedResendRabbit()
    {
        TowerManager.Singleton.SendRabbitToLoadedWorkplace(this, m_currentWorkplaceFloorID, m_currentWorkplaceID);
    }

    /// <summary>
    /// Rabbits that are Working or WorkDone ignore the request; the returned state lets the caller
    /// tell whether this rabbit was offered for the workplace.
    /// </summary>
    public RabbitState ChooseRabbitForWorkMode(Workplace workplace)
    {
        if (m_rabbitState != RabbitState.WorkDone && m_rabbitState != RabbitState.Working)
        {
            m_currentWorkplace = workplace;
            m_rabbitResidentialUI.ChooseRabbitForWorkMode(workplace);
        }

        return m_rabbitState;     
    }

    public void EndChooseRabbitForWorkMode(){
        m_rabbitResidentialUI.EndChooseRabbitForWorkMode();
    }

    public string GetRabbitSavePrefix()
    {
        return m_rabbitSavePrefix;
    }

    public string GetRabbitName()
    {
        return m_rabbitName;
    }

    public RabbitTypes GetRabbitType()
    {
        return m_rabbitType;
    }

    public RabbitSkillsController GetSkillsController()
    {
        return m_rabbitSkills;
    }

    public int GetRabbitCooldown()
    {
        return m_rabbitTiredCooldownTimeInMinutes;
    }

    public void OnOpenDetailsWindow()
    {
    }

    public void OnCloseDetailsWindow()
    {
    }

    public RabbitResidentialUI GetRabbitResidentialUI
    {
        get
        {
            return m_rabbitResidentialUI;
        }
    }
}
