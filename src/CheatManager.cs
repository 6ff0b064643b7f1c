using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CheatManager : MonoBehaviour
{
    [SerializeField]
    GameObject m_cheatPanel;
    [SerializeField]
    InputField m_resourceInputField;
    [SerializeField]
    Dropdown m_dropdownResources;

    ResourceManager.ResourcesTypes m_selectedType;

    List<ResourceManager.ResourcesTypes>    m_resTypes = new List<ResourceManager.ResourcesTypes>();

#if UNITY_ANDROID || UNITY_IPHONE
	[SerializeField]
	float m_timeToToggleCheats = 2f;
#endif


	void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        if(GameVersionManager.Singleton.IsDebugOptionEnabled(GameVersionManager.EDebugOptions.CHEATS_PANEL_ENABLED))
        {
            m_cheatPanel.SetActive(false);
            m_dropdownResources.ClearOptions();
            m_dropdownResources.onValueChanged.AddListener(delegate (int val ) 
            {
               m_selectedType = m_resTypes[val];
            }
            );

            string[] resourceTypes = System.Enum.GetNames(typeof(ResourceManager.ResourcesTypes));

            m_resTypes.Clear();

            foreach(string resStr in resourceTypes)
            {
                ResourceManager.ResourcesTypes cType = (ResourceManager.ResourcesTypes)(System.Enum.Parse(typeof(ResourceManager.ResourcesTypes), resStr));

                m_resTypes.Add(cType);

                m_dropdownResources.options.Add(new Dropdown.OptionData(resStr, ResourceManager.Singleton.GetResourceSprite(cType)));
            }

            m_dropdownResources.RefreshShownValue();
        }
        else
        {
            Destroy(gameObject);
        }

    }


    #if UNITY_ANDROID || UNITY_IPHONE

	float m_cheatOpenTimer = 0f;

	#endif

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            m_cheatPanel.SetActive(!m_cheatPanel.activeInHierarchy);
        }

		#if UNITY_ANDROID || UNITY_IPHONE

		if( Input.touchCount == 2 )
		{
			if( m_cheatOpenTimer < m_timeToToggleCheats )
			{
				m_cheatOpenTimer += Time.deltaTime;
			}

			if( m_cheatOpenTimer >= m_timeToToggleCheats )
			{
				m_cheatPanel.SetActive(!m_cheatPanel.activeInHierarchy);
				m_cheatOpenTimer = 0f;
			}
		}
		else
		{
			m_cheatOpenTimer = 0f;
		}

		#endif

    }

    // the following functions are connected with in-editor buttons
    int GetValueFromInputField()
    {
        int val = 0;
        int.TryParse(m_resourceInputField.text, out val);

        return val;
    }

    /// the action functions are for a single cheat, either add or set...

    public void OnAddBtnClicked()
    {
        int resourceToAdd = GetValueFromInputField();

        switch(m_selectedType)
        {
            case ResourceManager.ResourcesTypes.None:
                break;
            case ResourceManager.ResourcesTypes.Count:
                break;
            default:
                ResourceManager.Singleton.AddResourceNoAnalytics(resourceToAdd, m_selectedType, ResourceManager.AddMode.OverMax);
                break;
        }
    }

    public void OnSetBtnClicked()
    {
        switch(m_selectedType)
        {
            case ResourceManager.ResourcesTypes.None:
                break;
            case ResourceManager.ResourcesTypes.Count:
                break;
            default:
                ResourceManager.Singleton.AddResourceNoAnalytics(-ResourceManager.Singleton.GetResourceAmount(m_selectedType), m_selectedType, ResourceManager.AddMode.OverMax);
                break;
        }
        OnAddBtnClicked();
    }

    public void OnAddMaxBtnClicked()
    {
        int resourceToAdd = GetValueFromInputField();

        ResourceManager.Singleton.AddResourcesMax(resourceToAdd, ResourceManager.Singleton.GetMagazineType(m_selectedType));
    }

    public void OnSetMaxBtnClicked()
    {
        int currentMaxResource = ResourceManager.Singleton.GetResourcesMax(m_selectedType);
        ResourceManager.Singleton.AddResourcesMax(-currentMaxResource, ResourceManager.Singleton.GetMagazineType(m_selectedType));
        OnAddMaxBtnClicked();
    }



    // other missellanious functions

    public void OnRemoveSavesBtnClicked()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        File.Delete(Path.Combine(Application.persistentDataPath, "save.bin"));
        File.Delete(Path.Combine(Application.persistentDataPath, "save.bak"));

        foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
        {
            if ( (go.hideFlags & HideFlags.DontSave) != HideFlags.DontSave)
            {
                Destroy(go);
            }
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnSkipTutorialBtnClicked()
    {
        MomTutorial[] allTutorials = MomTutorialManager.Singleton.GetAllTutorials();

        foreach(MomTutorial tutorial in allTutorials)
        {
            tutorial.ForceCloseTutorial();
        }
    }

    public void OnSetRocketTimer()
    {
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            return;
        }

        PeriodicFeatureTimerCharges.SaveDateTimeNoResave("RocketPartsBuildSaveString_LaunchTime", TimeManagerTD.Singleton.GetCurrDateTime() + new System.TimeSpan(0, 0, 40));
        GameSaveManager.Singleton.Resave();

        RocketManager.Singleton.LoadRocketTimeCheat();
    }
}
