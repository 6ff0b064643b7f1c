/*
 * Nickname and avatar picker shown inside a PopupWindow. SendName checks the typed name locally,
 * sends it through a request object created once in Awake, and switches to a waiting state. Update
 * then polls that request every frame. On success the name plus avatar suffix is cached and the
 * window hides; on error the controls unlock and the server's error id is shown. When the window
 * is disabled, it tells ContestsScreenLogic whether a name was actually chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseNameWindow : MonoBehaviour, PopupWindow.Listner
{
	public ServerSetNameRequest m_SetNameRequestPrefab;
	private ServerSetNameRequest m_CreatedSetNameRequest;
	
	public enum EState
	{
		Idle,
		WaitingForNameResponse,
		Error,
		Finished,
	};
	
	private EState m_State = EState.Idle;
	public EState State { get { return m_State; } }
	
	public PopupWindow m_window;

	// Use this for initialization
	void Awake ()
	{
		// One request instance is parented under the window and reused for every send, so polling
		// always reads the latest attempt.
		m_CreatedSetNameRequest = (ServerSetNameRequest)Instantiate(m_SetNameRequestPrefab);
		m_CreatedSetNameRequest.transform.parent = this.transform;
	}
	
	void OnEnable()
	{
		m_errorText.gameObject.SetActive(false);
		m_sendingText.gameObject.SetActive(false);
		
		// The avatar index is not reset here, so reopening the window shows the last avatar
		// picked.
		OnAvatarIdxChanged();
	}
	
	void OnDisable()
	{
		// m_nameChosen is true only after StartFinishedState; closing through the window's close
		// button sets it to false first.
		ContestsScreenLogic.Singleton.OnChooseNameClosed(m_nameChosen);
	}
	
	public AnimatedButton m_okButton;
	public InputField m_inputField;
	public Text m_errorText;
	public Text m_sendingText;
	
	public AnimatedButton m_nextAvatarButton;
	public AnimatedButton m_prevAvatarButton;
	public Image m_avatar;
	private int m_selectedAvatarIdx = 0;
	
	/// <summary>
	/// These characters are rejected in names and are also inserted into the error message so the
	/// player sees which ones are not allowed.
	/// </summary>
	private const string c_forbiddenSigns = "\",.[]'#\\/+";
	
	private bool m_nameChosen = false;
	
	public void Show()
	{
		m_window.Show("choose_nick_window_header", this);
	}
	
	public bool OnCloseWindowClicked()
	{
		// The OK button stays non-interactable while a request is pending, so closing is refused
		// until a reply arrives.
		if (!m_okButton.interactable)
			return false;
		
		m_nameChosen = false;
		return true;
	}
	// Update is called once per frame
	void Update ()
	{
		if (m_State == EState.WaitingForNameResponse)
		{
			UpdateWaitingForGreetingsResponseState();
			return;
		}
		
	}
	
	public void SendName()
	{
		if (SharedSoundsManager.Singleton != null)
			SharedSoundsManager.Singleton.PlayButtonClick();
		
		// The length check runs before the character check, so for example "Bob" reports too short
		// even if it also contains a forbidden sign.
		if (m_inputField.text.Length < 4)
		{
			SetErrorState("too_short_name_error_id");
			return;
		}
		
		
		if (m_inputField.text.IndexOfAny(c_forbiddenSigns.ToCharArray(), 0) > -1)
		{
			SetErrorState("NameBadCharacter_id", c_forbiddenSigns, 0);
			return;
		}
		
		// Input stays locked until SetErrorState or StartFinishedState runs.
		m_okButton.interactable = false;
		m_inputField.interactable = false;
		
		m_errorText.gameObject.SetActive(false);
		m_sendingText.gameObject.SetActive(true);
		
		string sendName = GetFullUserNameWithAvatar();
		
		m_CreatedSetNameRequest.SendSetNameRequest(sendName);
		
		m_State = EState.WaitingForNameResponse;
	}
	
	/// <summary>
	/// The same composition is used for sending and for caching, so the cached name matches what
	/// the server received.
	/// </summary>
	private string GetFullUserNameWithAvatar()
	{
		return m_inputField.text+AvatarsManager.Singleton.GetFullAvatarSuffix(m_selectedAvatarIdx);
	}
	
	private void SetErrorState(string errorId)
	{
		m_sendingText.gameObject.SetActive(false);
		m_inputField.interactable = true;
		
		
		m_okButton.interactable = true;
		
		m_errorText.gameObject.SetActive(true);
		m_errorText.text = LocalizationSystem.m_Singleton.GetLocalizedString(errorId);
	}
	
	/// <summary>
	/// It calls the simple overload first to reset the controls, then replaces the text with a
	/// version that has param inserted at paramIdx.
	/// </summary>
	private void SetErrorState(string errorId, string param, int paramIdx)
	{
		SetErrorState(errorId);
		
		string error = LocalizationSystem.m_Singleton.GetLocalizedString(errorId);
		
		m_errorText.text = LocalizationSystem.m_Singleton.AddParamToText(error, paramIdx, param);
	}
	
	void StartFinishedState()
	{
		m_State = EState.Finished;
		
		ServerDataCacher.Singleton.CacheUserName(GetFullUserNameWithAvatar());
		m_nameChosen = true;
		m_window.Hide();
	}
	
	void UpdateWaitingForGreetingsResponseState()
	{
		// Any request state other than OK or Error leaves the window waiting for another frame.
		if (m_CreatedSetNameRequest.RequestState == ServerRequest.ERequestState.OK)
		{
			StartFinishedState();
		}
		else if (m_CreatedSetNameRequest.RequestState == ServerRequest.ERequestState.Error)
		{
			m_State = EState.Error;
			// The server's LastErrorCode is used directly as a localization id.
			SetErrorState(m_CreatedSetNameRequest.LastErrorCode);
			return;
		}
	}
	
	public void OnNextAvatarClicked()
	{
		SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ButtonAppearEffect, 0, false);
		// There is no bounds check here; OnAvatarIdxChanged disables the buttons at both ends,
		// which keeps the index inside the avatar array.
		m_selectedAvatarIdx++;
		OnAvatarIdxChanged();
		
	}
	
	public void OnPrevAvatarClicked()
	{
		SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ButtonAppearEffect, 0, false);
		m_selectedAvatarIdx--;
		OnAvatarIdxChanged();
		
	}
	
	private void OnAvatarIdxChanged()
	{
		AvatarsManager.Avatar avatar = AvatarsManager.Singleton.Avatars[m_selectedAvatarIdx];
		m_avatar.sprite = avatar.avatarSprite;
		
		// For example, with 5 avatars, index 0 disables previous and index 4 disables next.
		m_prevAvatarButton.interactable = m_selectedAvatarIdx > 0;
		m_nextAvatarButton.interactable = m_selectedAvatarIdx < AvatarsManager.Singleton.Avatars.Length-1;
	}
	
}
