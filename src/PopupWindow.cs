using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame of a popup: header, close button and the Back key. Closing asks the listener first.
/// </summary>
public class PopupWindow : MonoBehaviour, TDClickManager.BackListner
{
    public interface Listner
    {
        /// <summary>
        /// True lets the frame hide itself; false means the listener keeps it or hid it itself.
        /// </summary>
        bool OnCloseWindowClicked();
    }

    public Text m_header;

    private Listner m_listner;

    /// <summary>
    /// An empty header id leaves the header text as it is.
    /// </summary>
    public void Show(string headerId, Listner listner)
    {
        m_listner = listner;
        if (!string.IsNullOrEmpty(headerId))
            m_header.text = LocalizationSystem.m_Singleton.GetLocalizedString(headerId);

        gameObject.SetActive(true);
        TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(this);
    }

    public void Hide()
    {
        TDClickManager.m_Singleton.RemoveBackButtonListnerFromTop(this);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The close button and the Back key both land here.
    /// </summary>
    public void OnBackClicked()
    {
        if (m_listner == null || m_listner.OnCloseWindowClicked())
            Hide();
    }
}
