/*
 * Plays a short sequence announcing a powerup and its crystal reward, then creates that powerup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PowerupAnimation : MonoBehaviour
{
    public Image m_powerupImage;
    public Text m_numCrystalsText;
    private int m_powerupToUse = -1;

	// Use this for initialization
	void Start () {
	}

    public bool IsInProgress
    {
        get { return gameObject.activeSelf; }
    }

    public void ShowForPowerup(int powerupId, int crystalsReward)
    {
        m_powerupToUse = powerupId;
        m_powerupImage.sprite = PowerupsManager.Singleton.GetPowerup(powerupId).GetIcon();
        m_numCrystalsText.text = "+" + crystalsReward.ToString();
        // Deactivating first stops any coroutine left from a previous call before the new one
        // starts.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        StartCoroutine(AnimationCoroutine());
    }

    IEnumerator AnimationCoroutine()
    {
        // Board input is blocked for the first 2 seconds. The powerup is then instantiated from
        // its prefab, input returns, and the object hides 2 seconds later.
        GameBoard.Singleton.SetBoardClickable(false);
        yield return new WaitForSeconds(2);
        UsePowerup();
        GameBoard.Singleton.SetBoardClickable(true);
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);
    }

    void UsePowerup()
    {
        Object.Instantiate<PowerupBase>(PowerupsManager.Singleton.GetPowerup(m_powerupToUse));
    }
}
