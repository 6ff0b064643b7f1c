/*
 * Panel that shows a powerup button's localized description when opened and hides on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupWindowDetailedView : MonoBehaviour
{
    public Text m_descriptionText;

    public void DisplayForPowerup(PowerupWindowBtn btn)
    {
        gameObject.SetActive(true);
        m_descriptionText.text = btn.LocalizedDesc;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
