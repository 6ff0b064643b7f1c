/*
 * Paged leaderboard for one contest. Six rows are shown per page, and each server page is read as
 * holding three shown pages. ShowForContest resets the view and requests basic data;
 * OnNumScoresAndUserPlaceLoaded sets the page count and opens the player's page if they scored.
 * OnPageNumberChanged updates the controls and fetches the needed server page at once, or after a
 * one-second delay counted in Update. OnPageLoaded then renders that page's six-row slice.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContestLBWindow : MonoBehaviour, PopupWindow.Listner, ServerDataCacherLeaderboardsHandler.Listner
{
	/// <summary>
	/// Shown page p lives on server page p / 3, at slot p % 3.
	/// </summary>
	const int c_displayedToCacherRecordsRatio = 3; //we are displaying three times less records than server is caching
	const int c_contestsPerPage = 6;
	
	public ContestLBRecord[] m_records;
	
	public PopupWindow m_window;

	public Image m_loadingRecordsImage;
	
	public Text m_numPagesText;
	public AlphaAnim m_pagesAnim;
	public AnimatedButton m_prevPageBtn;
	public AnimatedButton m_nextPageBtn;
	
	public Transform m_noLBNotification;

	public enum EState
	{
		Idle,
		WaitingForBasicData,
		WaitingForLBPage
	}
	
	private EState m_state = EState.Idle;
	
	public EState State 
	{ 
		get 
		{ 
			return m_state; 
		} 
	}
	
	
	private int m_selectedPageIdx = 0;
	/// <summary>
	/// -1 until the score count arrives.
	/// </summary>
	private int m_numPages = -1;
	
	
	/// <summary>
	/// Pending delayed fetch and its countdown in seconds.
	/// </summary>
	private bool m_getLBDataInTime = false;
	private float m_timeToGetLBData = 0;

	private CachedContestBasicData m_contestData;
	private bool m_goToMainMenuAfterClose;

	public bool GoToMainMenuAfterClose { set { m_goToMainMenuAfterClose = value; } }
	
	private int m_userScore;
	
	void Awake()
	{
	}
	
	void OnDestroy()
	{
	}
	
	public void ShowForContest(CachedContestBasicData contestData, int userScore)
	{
		m_window.Show("leaderboards_title_id", this);
		m_selectedPageIdx = 0;
		m_contestData = contestData;
		for (int i=0;i<m_records.Length;i++)
			m_records[i].SetVisible(false);
		
		m_anyPageDisplayed = false;
	
		m_loadingRecordsImage.gameObject.SetActive(true);
		
		m_state = EState.WaitingForBasicData;
		
		m_numPagesText.gameObject.SetActive(false);
		
		m_noLBNotification.gameObject.SetActive(false);
		
		m_prevPageBtn.interactable = false;
		m_nextPageBtn.interactable = false;
		
		m_userScore = userScore;
		
		ServerDataCacher.Singleton.LeaderboardHandler.GetContest(m_contestData.ContestID).GetLBBasicData(this, userScore);
	}
	
	/// <summary>
	/// False until the first page has rendered; the first page is always fetched without delay.
	/// </summary>
	private bool m_anyPageDisplayed = false;
	//on listner basic data requiement fulfilled
	public void OnPageLoaded(ServerDataCacherLeaderboardsHandler.LBPage page)
	{
		// The state is cleared even for a dropped page, so Update may resume a pending delayed
		// fetch.
		m_state = EState.Idle;
		
		// A late reply for a page no longer selected is dropped; the selected page's own follows.
		if (page != null && page.PageIdx != m_selectedPageIdx / c_displayedToCacherRecordsRatio)
			return;
		
		m_loadingRecordsImage.gameObject.SetActive(false);
		
		// A null page comes from OnPageNumberChanged when the contest has no pages.
		if (page == null || page.Scores.Length == 0)
		{
			m_noLBNotification.gameObject.SetActive(true);
			return;
		}
		
		
		
		// Example: shown page 4 maps to server page 1, scores 6 to 11 (clamped to the array
		// length), drawn into rows 0 to 5 as places 25 to 30.
		int firstContestOnServerPageId = ((m_selectedPageIdx % c_displayedToCacherRecordsRatio) * c_contestsPerPage);
		
		int lastContestOnServerPageId = firstContestOnServerPageId + c_contestsPerPage;
		
		if (lastContestOnServerPageId > page.Scores.Length)
			lastContestOnServerPageId = page.Scores.Length;
		
		int playerPosition = -1;
		for (int serverScoreIdx = firstContestOnServerPageId; serverScoreIdx < lastContestOnServerPageId; serverScoreIdx++)
		{
			int recordIdOnDisplayedScreen = serverScoreIdx - firstContestOnServerPageId;
			
			int recordIdOnDisplayedPage = recordIdOnDisplayedScreen + m_selectedPageIdx * c_contestsPerPage;
			
			
			
			// The player's row is found by matching the cached user name exactly.
			bool isPlayer = ServerDataCacher.Singleton.UserName.Equals(page.Scores[serverScoreIdx].userName);
			
			m_records[recordIdOnDisplayedScreen].ShowForPlace(recordIdOnDisplayedPage+1, page.Scores[serverScoreIdx], m_contestData, isPlayer);
			
			if (isPlayer)
			{
				playerPosition = serverScoreIdx;
			}
		}
		
		m_anyPageDisplayed = true;
	}

	public void OnNumScoresAndUserPlaceLoaded(ServerDataCacherLeaderboardsHandler.ContestLB contest)
	{
		m_numPagesText.gameObject.SetActive(true);
		
		int scoresPerPage = c_contestsPerPage;
		
		m_numPages = contest.GetNumPagesForScoresAmount(scoresPerPage);
		
		// With a score, the player's zero-based place picks the page; for example, UserPlaceIdx 13
		// gives page 2, covering places 13 to 18.
		if (m_userScore > 0)
			m_selectedPageIdx = contest.UserPlaceIdx / scoresPerPage;
		else
			m_selectedPageIdx = 0;
		
		OnPageNumberChanged();
	}
	
	public void OnNextPageClicked()
	{
		if (SharedSoundsManager.Singleton != null)
			SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ButtonAppearEffect, 0, false);
		
		m_selectedPageIdx++;
		// Clamped to the last page.
		if (m_selectedPageIdx >= m_numPages)
			m_selectedPageIdx = m_numPages-1;
		
		OnPageNumberChanged();
		
	}
	
	public void OnPrevPageClicked()
	{
		if (SharedSoundsManager.Singleton != null)
			SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ButtonAppearEffect, 0, false);
		
		m_selectedPageIdx--;
		if (m_selectedPageIdx < 0)
			m_selectedPageIdx = 0;
		
		OnPageNumberChanged();
	}
	
	private void OnPageNumberChanged()
	{
		for (int i=0;i<m_records.Length;i++)
			m_records[i].SetVisible(false);
	
		m_loadingRecordsImage.gameObject.SetActive(true);

		// If the contest has vanished from the basic data, the window closes as if back were
		// pressed.
		if (ServerDataCacher.Singleton.BasicContestDataHandler.GetContestWithId(m_contestData.ContestID) == null)
		{
			m_window.OnBackClicked();
			return;
		}
			
		m_prevPageBtn.interactable = m_selectedPageIdx > 0;
		m_nextPageBtn.interactable = m_selectedPageIdx < m_numPages-1;
		string numberString = LocalizationSystem.m_Singleton.GetLocalizedString("lb_page_prefix");
		numberString+=" "+(m_selectedPageIdx+1).ToString()+"/"+m_numPages.ToString();
		
		m_numPagesText.text = numberString;
		m_pagesAnim.StartAnim(null);
		
		ServerDataCacherLeaderboardsHandler.ContestLB contest = ServerDataCacher.Singleton.LeaderboardHandler.GetContest(m_contestData.ContestID);
		
		// With no pages, the counter shows "-/-" and OnPageLoaded(null) shows the no-leaderboard
		// notice.
		if (contest.NumPages <= 0)
		{
			m_numPagesText.text = "-/-";
			OnPageLoaded(null);
			return;
		}
		
		int serverPageNumber = m_selectedPageIdx / c_displayedToCacherRecordsRatio;
		
		// Uncached pages wait one second, and each click restarts the countdown, so fast paging
		// requests only the page the player stops on.
		if (!m_anyPageDisplayed || contest.HasCachedLBData(serverPageNumber))
		{
			GetLBDataNow();
		}
		else
		{
			m_getLBDataInTime = true;
			m_timeToGetLBData = 1.0f;
		}
	}

	void Update()
	{
		// The countdown is paused while a page request is in flight.
		if (m_state != EState.WaitingForLBPage)
		{
			if (m_getLBDataInTime)
			{
				m_timeToGetLBData -= TimeManagerTD.Singleton.GetRealTimeDelta();
				
				if (m_timeToGetLBData < 0.0f)
				{
					GetLBDataNow();
				}
			}
		}
	}
	
	private void GetLBDataNow()
	{
		m_state = EState.WaitingForLBPage;
		m_getLBDataInTime = false;
		
		int serverPageNumber = m_selectedPageIdx / c_displayedToCacherRecordsRatio;
		
		// A false return means the page cannot be requested, so the window closes.
		if (!ServerDataCacher.Singleton.LeaderboardHandler.GetContest(m_contestData.ContestID).GetLBPage(serverPageNumber, this))
		{
			m_window.OnBackClicked();
			return;
		}
	}
	
	public bool OnCloseWindowClicked()
	{
		// The listener is removed only if the contest still exists in the basic data.
		if (ServerDataCacher.Singleton.BasicContestDataHandler.GetContestWithId(m_contestData.ContestID) != null)
			ServerDataCacher.Singleton.LeaderboardHandler.GetContest(m_contestData.ContestID).RemoveListner();
		
		m_getLBDataInTime = false;
		
		if (m_goToMainMenuAfterClose)
		{
			InformationExchanger.Singleton.LoadNextSceneWithLoading("MenuScene");
			// Returning false stops the window from closing itself while the menu scene loads.
			return false;
		}
		return true;
	}
}
