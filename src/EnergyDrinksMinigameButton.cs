using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Answer button whose index matches a fruit type ID.
/// </summary>
public class EnergyDrinksMinigameButton : MonoBehaviour
{

    [SerializeField]
    private Image m_failImage;
    [SerializeField]
    private Button m_energyDrinksMinigameButton;

    private int m_typeID;
    private EnergyDrinksMinigameWindow m_energyDrinksMinigameWindow;


    /// <summary>
    /// This is a custom setup method, not Object.Instantiate; it must be called before the button
    /// is pressed.
    /// </summary>
    public void Instantiate (int typeID, EnergyDrinksMinigameWindow energyDrinksMinigameWindow)
    {
        m_typeID = typeID;
        m_energyDrinksMinigameWindow = energyDrinksMinigameWindow;
        m_failImage.gameObject.SetActive(false);
    }

	public void OnButtonPressed()
	{
		if (!m_energyDrinksMinigameWindow.OnEnergyDrinkMinigameButtonPressed(m_typeID))
		{
			// Shown while the buttons are locked after the wrong press.
			m_failImage.gameObject.SetActive(true);
		}
	}

    public void SetButtonIneractable(bool intera)
    {
        m_energyDrinksMinigameButton.interactable = intera;
        // The fail mark goes when the buttons come back after a wrong press.
        if (intera)
        {
            m_failImage.gameObject.SetActive(false);
        }
    }
}
