/*
 * Singleton panel that shows a header and message text. It puts itself on top of the back-button
 * listeners while open; a back press hides it and removes it from them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClientMessagePopup : MonoBehaviour, TDClickManager.BackListner
{
	public Text m_header;
	public Text m_message;
	public HidablePanel m_panel;
	
	private bool m_isVisible;
	
	public static ClientMessagePopup Singleton { get; private set; }
	
	public bool IsVisible
	{
		get { return m_isVisible; }
	}
	
	void Awake()
	{
		Singleton = this;
	}
	
	public void Show(string message, string header)
	{
		m_panel.Show(HidablePanel.AnimMode.None);
		m_isVisible = true;
		// The null check lets the popup open even when no click manager exists.
		if (TDClickManager.m_Singleton != null)
			TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(this);
		
		m_message.text = message;
		m_header.text = header;
	}
	
	public void OnBackClicked()
	{
		m_isVisible = false;
		if (TDClickManager.m_Singleton != null)
			TDClickManager.m_Singleton.RemoveBackButtonListnerFromTop(this);
		SharedSoundsManager.Singleton.PlayButtonClick();
		
		// Visibility is cleared before the hide call, so IsVisible is false from the moment back
		// is pressed.
		m_panel.HideAndDisableGO();
	}
	
	void OnDestroy()
	{
		Singleton = null;
	}
}
