/*
 * Runs a chain of quests: progressive quests are played in array order by index, and once the
 * index passes the end, random quests are drawn from a second array. Both indexes are stored
 * through GameSaveManager under keys prefixed "QuestManager", so Initialize can reload the active
 * quest. When a quest calls OnQuestEnded, LateUpdate waits m_waitTimeAfterEnd seconds and for the
 * visual controller to be ready, then calls StartNewQuest. StartNewQuest advances the progressive
 * index even when it has moved on to random quests. The visual controller arrives later through
 * RegisterQuestVisualController and is null-checked before most uses.
 */
using UnityEngine;

public class QuestsManager : MonoBehaviour
{
    public enum QuestEventType
    {
        FloorBuilded = 0,
        BuyRabbit = 1,

        Count,

    }
    //singleton
    private static QuestsManager m_singleton = null;
	//quests descriptions
	[SerializeField]
	private Quest[] m_progressiveQuests;
	[SerializeField]
	private Quest[] m_randomQuests;
	private const string m_saveString = "QuestManager";

	//current quest index
    private int m_currentActiveProgressQuestID = -1;
	private int m_currentActiveRandomQuestID = 0;
    //quest visual controller
    private QuestVisualController m_questVisContr;
	private bool m_loaded;
	private bool m_waitingToStartNewQuestWhenReady;
    private bool m_questManagerStopped;
	public float m_waitTimeAfterEnd = 1.0f;
	private float m_waitTimer;

    public static QuestsManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                // On first access the QuestsManager prefab is instantiated from Resources and its
                // component is cached.
                GameObject QuestsManagerPrefab = (GameObject)Instantiate(Resources.Load("QuestsManager"));
                m_singleton = QuestsManagerPrefab.GetComponent<QuestsManager>();      
            }
            return m_singleton;
        }
    }

    public bool StopQuestManager
    {
        get
        {
            return m_questManagerStopped;
        }
        set
        {
            m_questManagerStopped = value;

			// Resuming resets the timer, so a pending quest start waits a full m_waitTimeAfterEnd
			// after the manager is unstopped.
			if(!value)
				m_waitTimer = Time.time;
			
            if (m_questVisContr != null)
            {
                m_questVisContr.StopVisualizations = value;
            }
        }
    }

	void LateUpdate()
	{
		// The controller is checked last, so it is only read once a quest has ended, the delay has
		// passed and the manager is running; a controller must be registered by then.
		if(Time.time - m_waitTimer > m_waitTimeAfterEnd && m_waitingToStartNewQuestWhenReady && !StopQuestManager && m_questVisContr.CheckIfReadyForNextQuest)
		{
			// The flag is cleared before starting, so each ended quest starts exactly one new one.
			m_waitingToStartNewQuestWhenReady = false;
			StartNewQuest ();
		}
	}

	public void Initialize()
	{
        StopQuestManager = false;
		LoadQuestManager ();
	}

	// save/load --------------
	void SaveQuestManager()
	{
        GameSaveManager.Singleton.SetInt(m_saveString + "currProID", m_currentActiveProgressQuestID);
        GameSaveManager.Singleton.SetInt(m_saveString + "currRandID", m_currentActiveRandomQuestID);

        GameSaveManager.Singleton.Resave();
    }

    void LoadQuestManager()
    {
        // -1 means nothing has been saved; StartNewQuest then raises the index to 0 and starts the
        // first progressive quest.
        m_currentActiveProgressQuestID = GameSaveManager.Singleton.GetInt (m_saveString + "currProID",-1);
		m_loaded = true;

        if (m_currentActiveProgressQuestID == -1)
        {
            StartNewQuest();
        }
        else
        {
            // With 5 progressive quests, a saved index of 3 reloads progressive quest 3, while a
            // saved 5 means the progressive chain is done and the saved random index is used.
            if(m_progressiveQuests.Length>m_currentActiveProgressQuestID)
            {
                LoadProgressQuest();
            }
            else
            {
                LoadRandomQuest();
            }

        }
		
	}

    void LoadProgressQuest()
    {
        m_progressiveQuests[m_currentActiveProgressQuestID].QuestLoad();
        // Without a controller yet, RegisterQuestVisualController shows the loaded quest later.
        if (m_questVisContr != null)
        {
            m_questVisContr.SetQuest(m_progressiveQuests[m_currentActiveProgressQuestID], 1f);
        }
    }

    void LoadRandomQuest()
    {
        
        m_currentActiveRandomQuestID =  GameSaveManager.Singleton.GetInt(m_saveString + "currRandID", 0);
        // If the saved random quest can no longer run, StartNewQuest picks a new one instead.
        if (m_randomQuests[m_currentActiveRandomQuestID].IsQuestValid())
        {
            m_randomQuests[m_currentActiveRandomQuestID].QuestLoad();
            if (m_questVisContr != null)
            {
                m_questVisContr.SetQuest(m_randomQuests[m_currentActiveRandomQuestID], 1f);
            }
        }
        else
        {
            StartNewQuest();
        }
    }

    void StartNewQuest()
    {
        
        m_currentActiveProgressQuestID++;
        // The index is only saved while it is at most the array length. With 5 quests, moving from
        // 4 to 5 saves 5, and later moves to 6, 7 and so on are not saved, so a reload still
        // routes to random quests.
        if (m_progressiveQuests.Length >= m_currentActiveProgressQuestID)
        {
            GameSaveManager.Singleton.SetInt(m_saveString + "currProID", m_currentActiveProgressQuestID);
            GameSaveManager.Singleton.Resave();
        }
        Debug.Log("QuestStarted " + m_currentActiveProgressQuestID);

		if(m_progressiveQuests.Length>m_currentActiveProgressQuestID) 
		{
			StartProgressQuest ();
		}
		else
		{
        	StartRandomQuest();
		}
    }

	void StartProgressQuest()
	{
		// An invalid progressive quest is skipped by calling StartNewQuest again, which moves to
		// the next index; each skipped quest adds one level of recursion.
		if (m_progressiveQuests[m_currentActiveProgressQuestID].IsQuestValid())
		{
			m_progressiveQuests[m_currentActiveProgressQuestID].QuestInit();
			GameSaveManager.Singleton.SetInt (m_saveString + "currProID", m_currentActiveProgressQuestID);
			GameSaveManager.Singleton.Resave ();
			if(m_questVisContr != null)
			{
				// The first quest is shown at once with SetQuest, while later quests go through
				// UpdateQuest.
				if(m_currentActiveProgressQuestID == 0)
				{
					m_questVisContr.SetQuest(m_progressiveQuests[0], 0.0f);
				}
				else
				{
					m_questVisContr.UpdateQuest(m_progressiveQuests[m_currentActiveProgressQuestID]);
				}
			}
		}
		else 
		{
			StartNewQuest ();
		}
	}

	void StartRandomQuest()
	{
		// The upper bound of Random.Range is exclusive here, so any index from 0 to Length-1 can
		// come up, including the quest that just ended.
		m_currentActiveRandomQuestID = UnityEngine.Random.Range (0, m_randomQuests.Length);
		Debug.Log("QuestStartedRand " + m_currentActiveRandomQuestID);

		m_randomQuests [m_currentActiveRandomQuestID].QuestInit ();
        GameSaveManager.Singleton.SetInt(m_saveString + "currRandID", m_currentActiveRandomQuestID);
        GameSaveManager.Singleton.Resave();
		
		if(m_questVisContr != null)
		{
			m_questVisContr.UpdateQuest(m_randomQuests[m_currentActiveRandomQuestID]);
		}
	}

	/// <summary>
	/// The next quest is not started here; the flag and timer hand that over to LateUpdate.
	/// </summary>
	public void OnQuestEnded(int questReward)
    {
		Debug.Log("QuestENDED " + m_currentActiveProgressQuestID);
		m_waitingToStartNewQuestWhenReady = true;
		m_waitTimer = Time.time;
    }

    public void RegisterQuestVisualController(QuestVisualController qvc)
    {
        m_questVisContr = qvc;
		// Only a progressive quest is pushed to a newly registered controller, and only after
		// loading has run.
		if(m_loaded && m_progressiveQuests.Length > m_currentActiveProgressQuestID) 
		{
			qvc.SetQuest (m_progressiveQuests [m_currentActiveProgressQuestID], 0.0f);
		}
    }

    
}
