using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that tells the player which powerup they received and how many; closing it tells the
/// listener, if one was given.
/// </summary>
public class PowerupRecievedWindow : MonoBehaviour, PopupWindow.Listner
{
    public interface Listner
    {
        void OnPowerupRecievedClosed();
    }

    public PopupWindow m_window;
    public Text m_messageText;
    public Image m_powerupImage;
    public Text m_amountText;

    private Listner m_listner;

    public bool IsVisible
    {
        get { return m_window.gameObject.activeSelf; }
    }

    public void Show(string message, int powerupId, int numPowerups, Listner listner)
    {
        m_listner = listner;
        m_messageText.text = message;
        m_powerupImage.sprite = PowerupsManager.Singleton.GetPowerup(powerupId).GetIcon();
        m_amountText.text = "x" + numPowerups.ToString();

        m_window.Show("powerup_recieved_header", this);
    }

    public bool OnCloseWindowClicked()
    {
        m_window.Hide();

        if (m_listner != null)
        {
            m_listner.OnPowerupRecievedClosed();
        }

        return false;
    }
}
