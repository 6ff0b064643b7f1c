/*
 * Shows a fixed price on each price label. On a buy click it plays a sound, asks the minigame
 * floor to recharge its minigame charges, refreshes the play window's rabbit visuals and closes.
 * Initialize must run first, because the click handler uses both stored references.
 */
using UnityEngine;
using UnityEngine.UI;


public class NoChargesForMinigameWindow : UIWindow
{
    public Text[] m_priceTexts;

    MinigameFloor m_minigameFloor;
    PlayMinigameWindow m_playMinigamewindow;

    public void Initialize(MinigameFloor minigameFloor, PlayMinigameWindow playMinigamewindow)
    {
        for (int i = 0; i < m_priceTexts.Length; i++)
        {
            m_priceTexts[i].text = 10.ToString();
        }

        m_playMinigamewindow = playMinigamewindow;
        m_minigameFloor = minigameFloor;
    }

    public void OnBuyClicked()
    {
        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitIncreaseCurrency);
        m_minigameFloor.OnRechargeMinigameChargesClicked();
        m_playMinigamewindow.SetRabbitVisuals();

        OnCloseClicked();
    }    
}
