/*
 * Entry window for one contest. It asks the scores handler to register a new attempt; success
 * loads the game scene with the contest's seed, ID and difficulty, and failure swaps the spinner
 * for error controls with a retry button. The window cannot be closed while the spinner shows.
 */
using UnityEngine;

public class ContestEnterWindow : MonoBehaviour, PopupWindow.Listner, ServerDataCacherCurrentScoresHandler.RequestListner
{
	public Transform m_loadingIndicator;
	
	public Transform[] m_errorControls;

	CachedContestBasicData m_contestData;
	
	public PopupWindow m_window;

	//call this and show
	public void StartForContest(CachedContestBasicData contestData)
	{
		m_contestData = contestData;
		// Reuses the retry handler to start the first request, which also plays the click sound.
		OnTryAgainClicked();
		
		m_window.Show(string.Empty, this);
	}
	
	/// <summary>
	/// The error controls and the loading indicator are never active together.
	/// </summary>
	void SetControlsToErrorMode (bool errorMode)
	{
		for (int i=0;i<m_errorControls.Length;i++)
		{
			m_errorControls[i].gameObject.SetActive(errorMode);
		}
		
		m_loadingIndicator.gameObject.SetActive(!errorMode);
	}
	
	public void OnTryAgainClicked()
	{
		if (SharedSoundsManager.Singleton != null)
			SharedSoundsManager.Singleton.PlayButtonClick();
		
		SetControlsToErrorMode(false);
		ServerDataCacher.Singleton.ScoresDataHandler.OnNewContestAttempt(m_contestData.ContestID, this);
	}

	public void OnRequestSuccessful()
	{
		InformationExchanger.Singleton.LoadGameScene(m_contestData.Seed, InformationExchanger.ContestTypes.Contest, m_contestData.ContestID, m_contestData.Difficulty);
	}
	
	public void OnRequestFailed()
	{
		//show error, try again button
		SetControlsToErrorMode(true);
	}
	
	public void OnContestEnded()
	{
		//close window
		m_window.Hide();
	}
	
	public bool OnCloseWindowClicked()
	{
		// An active loading indicator means a request is still pending, so closing is refused.
		if (m_loadingIndicator.gameObject.activeSelf)
			return false;
		return true;
	}
}
