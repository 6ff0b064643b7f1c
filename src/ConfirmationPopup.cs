/*
 * Singleton confirmation window showing a localized message with either OK/Cancel or OK-only
 * controls. Each way of closing it goes through HideInternal, which removes the back-button
 * listener and reports the choice to the listener passed to Show. Back presses and the window's
 * own close button both report Cancel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationPopup : UIWindow, PopupWindow.Listner, TDClickManager.BackListner
{	
	public enum Choice
	{
		OK,
		Cancel
	};
	
	public enum Mode
	{
		OK_Cancel,
		OK_Only
	}
	
	
	public Text m_textToConfirm;

	/// <summary>
	/// Replaced on every Show; null means no one is told the result.
	/// </summary>
	ConfirmationPopup.Listner m_listner;
	
	public Transform[] m_okCancelControls;
	public Transform[] m_okOnlyControls;
	public PopupWindow m_window;
	
	public interface Listner
	{
		void OnPopupFinished(Choice choice);
	}
	
	public static ConfirmationPopup Singleton { get; set; }
	
	// Use this for initialization
	void Awake ()
	{
		Singleton = this;
	}
	
	void OnDestroy()
	{
		Singleton = null;
	}
	
	/// <summary>
	/// OnCloseWindowClicked passes false and returns true instead, so CloseWindow is skipped on
	/// that path.
	/// </summary>
	void HideInternal(Choice choice, bool hideWindow)
	{
		if (hideWindow)
			CloseWindow();
		TDClickManager.m_Singleton.RemoveBackButtonListnerFromTop(this);
		if (m_listner != null)
			m_listner.OnPopupFinished(choice);
	}
	
	
	public void Show(string messageId, Listner listner = null, Mode mode = Mode.OK_Cancel)
	{
		m_listner = listner;
		m_textToConfirm.text = LocalizationSystem.m_Singleton.GetLocalizedString(messageId);
		OpenWindow();
		
		// The mode picks which of the two control sets is active, so only the buttons for that
		// mode are shown.
		for (int i=0;i<m_okOnlyControls.Length;i++)
			m_okOnlyControls[i].gameObject.SetActive(mode == Mode.OK_Only);
		
		for (int i=0;i<m_okCancelControls.Length;i++)
			m_okCancelControls[i].gameObject.SetActive(mode == Mode.OK_Cancel);
		
		
		TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(this);
	}
	
	public void OnOKClicked()
	{
		if (SharedSoundsManager.Singleton != null)
			SharedSoundsManager.Singleton.PlayButtonClick();
		HideInternal(Choice.OK, true);
	}
	
	public void OnCancelClicked()
	{
		if (SharedSoundsManager.Singleton != null)
			SharedSoundsManager.Singleton.PlayButtonClick();
		HideInternal(Choice.Cancel, true);
	}
	
	public bool OnCloseWindowClicked()
	{
		HideInternal(Choice.Cancel, false);
		return true;
	}
	
	public void OnBackClicked()
	{
		HideInternal(Choice.Cancel, true);
	}
	
}
