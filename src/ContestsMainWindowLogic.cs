/*
 * Main contests popup that keeps one ContestScreenBtn per active contest of the player's location
 * inside a scroll view. Each enable shows the popup and destroys the previous buttons. After a
 * short delay it subscribes to basic contest data and builds the list, and later data pushes
 * reconcile the list by contest ID. Rows call back here to open the prizes, leaderboard, entry or
 * shop windows and to report a finished contest. Disabling unsubscribes and, once closing or the
 * shop has asked for it, also hides the whole contests screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ContestsMainWindowLogic : MonoBehaviour, PopupWindow.Listner, ShopPopup.Listner, ServerDataCacherBasicDataHandler.Listner {

    public PopupWindow m_mainWindow;

    public ScrollRect m_scrollRect;

    public ContestScreenBtn m_buttonPrefab;

    public Text m_noContestsText;
    public Text m_dailyRankText;

    private List<ContestScreenBtn> m_buttons = new List<ContestScreenBtn>(10);

    /// <summary>
    /// Set by the close callback and ShowShop, and consumed by the next OnDisable.
    /// </summary>
    private bool m_hideScreenOnDisable = false;

    public ContestPrizesWindow m_prizesWindow;
    public ContestLBWindow m_leaderboardWindow;
    public ContestEnterWindow m_contestEnterWindow;

	void Awake ()
    { 
    }

    void Start()
    {
        SetDailyRankText();
    }

    void OnEnable()
    {
        m_mainWindow.Show("contests_window_header", this);
 
        for(int i = 0; i < m_buttons.Count; ++i)
        {
            Destroy(m_buttons[i].gameObject);
        }
        m_buttons.Clear();

        StartCoroutine(UpdateButtonsDelayed(0.1f, firstTime:true));
    }

    private IEnumerator UpdateButtonsDelayed(float delay, bool firstTime)
    {
        // Hidden during the delay so "no contests" doesn't flash before the data is checked.
        m_noContestsText.gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
        // Subscribing each time the window is enabled pairs with the unsubscribe in OnDisable.
        ServerDataCacher.Singleton.BasicContestDataHandler.AddListner(this);
        UpdateContestButtons(ServerDataCacher.Singleton.BasicContestDataHandler.GetActiveContests(), firstTime);
    }

    void OnDisable()
    {
        ServerDataCacher.Singleton.BasicContestDataHandler.RemoveListner(this);
        if(m_hideScreenOnDisable)
        {
            m_hideScreenOnDisable = false;
            ContestsScreenLogic.Singleton.Hide();
        }
    }

    void OnDestroy()
    {
        if(!InformationExchanger.Singleton.IsApplicationQuiting)
        {
            ServerDataCacher.Singleton.BasicContestDataHandler.RemoveListner(this);
        }
    }

    private void UpdateContestButtons(List<CachedContestBasicData> activeContests, bool firstTime)
    {
        List<CachedContestBasicData> buttonsToCreate = new List<CachedContestBasicData>(activeContests.Count);
        buttonsToCreate.AddRange(activeContests);
        for(int i = 0; i < buttonsToCreate.Count; ++i)
        {
            if(!UserLocationManager.Singleton.IsContestFromCurrentLocalition(buttonsToCreate[i]))
            {
                // Stepping i back keeps the loop on the element that slid into the removed slot.
                buttonsToCreate.RemoveAt(i);
                --i;
            }
        }

        for(int i = 0; i < m_buttons.Count; ++i)
        {
            bool deleteButton = true;

            for(int j = 0; j < buttonsToCreate.Count; ++j)
            {
                if(buttonsToCreate[j].ContestID == m_buttons[i].ContestID)
                {
                    // A matched entry is removed from the creation list so the contest isn't
                    // matched again or given a second button.
                    m_buttons[i].ReInitialize(buttonsToCreate[j]);
                    buttonsToCreate.RemoveAt(j);
                    deleteButton = false;
                    break;
                }
            }

            if(deleteButton)
            {
                m_buttons[i].gameObject.SetActive(false);
                // Deactivated first because Destroy only takes effect at the end of the frame.
                Destroy(m_buttons[i].gameObject);
                m_buttons.RemoveAt(i);
                --i;
            }
        }

        //create buttons for data that we don't have already
        for(int i = 0; i < buttonsToCreate.Count; ++i)
        {
            ContestScreenBtn newBtn = Instantiate(m_buttonPrefab, m_scrollRect.content.transform.position, Quaternion.identity) as ContestScreenBtn;
            newBtn.transform.SetParent(m_scrollRect.content.transform);
            newBtn.transform.localScale = Vector3.one;
            m_buttons.Add(newBtn);
            newBtn.Initialize(buttonsToCreate[i], window:this);
        }

        VerticalLayoutGroup layout = GetComponentInChildren<VerticalLayoutGroup>();
        // Content height is padding plus each button's preferred height: padding of 10 and 10 with
        // three buttons 150 high gives 470.
        float height = layout.padding.top + layout.padding.bottom;
        for(int i = 0; i < m_buttons.Count; ++i)
        {
            height += m_buttons[i].GetComponent<LayoutElement>().preferredHeight;
        }

        layout.CalculateLayoutInputHorizontal();
        m_scrollRect.content.sizeDelta = new Vector2(m_scrollRect.content.sizeDelta.x, height);

        if(firstTime)
        {
            // A normalized position of 1 is the top of the scroll view, so only the first build
            // jumps to the top; data refreshes keep the scroll.
            m_scrollRect.verticalNormalizedPosition = 1.0f;
        }

        m_noContestsText.gameObject.SetActive(m_buttons.Count == 0);
    }

    public void OnContestEnded(ContestScreenBtn btn)
    {
        Destroy(btn.gameObject);
        // Removing the row keeps later reconciliation from touching the destroyed button.
        m_buttons.Remove(btn);
        m_noContestsText.gameObject.SetActive(m_buttons.Count == 0);
    }

    private void SetDailyRankText()
    {
        m_dailyRankText.text = "#" + ServerDataCacher.Singleton.LeaderboardHandler.UserRankingPlace.ToString();
    }

    public void OnBasicDataRefreshStarted()
    {
    }

    public void OnBasicDataRefreshFailed()
    {
    }

    public void OnNewDataRecieved(List<CachedContestBasicData> data)
    {
        UpdateContestButtons(data, firstTime:false);
    }

    public bool OnCloseWindowClicked()
    {
        m_hideScreenOnDisable = true;
        return true;
    }

    public void ShowContestPrizesWindow(CachedContestBasicData contest)
    {
        m_prizesWindow.ShowForContest(contest);
    }
    public void ShowLeaderboardsWindow(CachedContestBasicData contest, int userScore)
    {
        m_leaderboardWindow.ShowForContest(contest, userScore);
    }

    public void StartContest(CachedContestBasicData contest)
    {
        m_contestEnterWindow.StartForContest(contest);
    }

    public void ShowShop()
    {
        // Set before hiding so that, if hiding disables this object, OnDisable also hides the
        // contests screen; OnShopHidden reactivates this window afterwards.
        m_hideScreenOnDisable = true;
        m_mainWindow.Hide();
        ShopPopup.Singleton.Show(this);
    }

    public void OnShopHidden()
    {
        gameObject.SetActive(true);
    }
}
