/*
 * Controls the free-play menu screen. On first start it refreshes the rewards badge, takes the
 * back button and shows the new-levels-soon marker. It then runs a delayed sequence that grants
 * today's powerup subscriptions one window at a time before telling the ads info the screen was
 * first displayed. Each later show retakes the back button and refreshes the badge, and hiding
 * releases the back button. Back asks to quit, other handlers open options, contests, companions,
 * rewards and the shop, and the barrier windows call OnBarrierUnlocked to redraw the map buttons.
 */
using System.Collections;
using Plugins.SharedLogic;
using UnityEngine;
using UnityEngine.UI;

public class FreePlayScreenLogic : MonoBehaviour, ConfirmationPopup.Listner, MenuScreen_Lisner, TDClickManager.BackListner
{
    /// <summary>
    /// Makes the setup in Start run only once.
    /// </summary>
    bool m_started = false;

    public FreePlayRewardsBtn m_rewardsBtn;
    public PowerupRecievedWindow m_powerupWindow;
    public OptionsWindowLogic m_optionsWindow;
    public RewardsWindowLogic m_rewardsWindow;
    public AdsOpportunityInfo m_adsInfo;
    public CompanionsWindow m_companionWindow;

    public static FreePlayScreenLogic Singleton { get; set; }
    
    public Transform m_newLevelsSoon;

    /// <summary>
    /// Level index whose win turns on the new-levels-soon marker.
    /// </summary>
    public int m_showNewLevelsSoonAfterLevelIdx = 21;

    private void Awake()
    {
        Singleton = this;
        // Registers this screen for the MenuScreen show and hide callbacks.
        GetComponent<MenuScreen>().SetListner(this);
    }

    private void Start()
    {
        if (m_started)
        {
            return;
        }

        m_started = true;

        m_rewardsBtn.OnScreenShow();
        TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(this);

        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.MenuShowSound, 0, false);

        m_newLevelsSoon.gameObject.SetActive(CampaignManager.Singleton.GetLevel(m_showNewLevelsSoonAfterLevelIdx).IsWon);

        StartCoroutine(PerformDisplaySequence(1f));        
    }

    private IEnumerator PerformDisplaySequence(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Waits until the client message popup is closed, checking once a frame.
        while (ClientMessagePopup.Singleton.IsVisible)
        {
            yield return null;
        }

        // Grants subscriptions one at a time. Each one waits for the previous powerup window to
        // close, adds a random premium powerup in the subscription's daily amount, records the
        // grant and shows the window. The loop ends when the query returns null.
        PowerupsManager.PowerupSubscription subcription = PowerupsManager.Singleton.GetOneSubscriptionToGrantToday();
        while (subcription != null)
        {
            while (m_powerupWindow.IsVisible)
            {
                yield return null;
            }

            int powerupId = PowerupsManager.Singleton.GetRandomPremiumPowerupId();
            PowerupsManager.Singleton.AddPowerup(powerupId, subcription.numPowerupsPerDay);
            PowerupsManager.Singleton.OnSubscriptionGranted(subcription);

            string windowMessage = LocalizationSystem.m_Singleton.GetLocalizedString("purchase_bonus_id");
            m_powerupWindow.Show(windowMessage, powerupId, subcription.numPowerupsPerDay, null);

            subcription = PowerupsManager.Singleton.GetOneSubscriptionToGrantToday();
        }

        // The ads info is notified only after the last powerup window is closed.
        while (m_powerupWindow.IsVisible)
        {
            yield return null;
        }

        m_adsInfo.OnFreePlayDisplayedFirstTime();
    }


    private void OnDestroy()
    {
        Singleton = null;
    }

    public void OnScreenShow()
    {
        if (m_started)
        {
            Start();
        }

        TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(this);

        m_rewardsBtn.OnScreenShow();
    }

    public void OnScreenHide()
    {
        // Releases the back button listener taken in OnScreenShow.
        TDClickManager.m_Singleton.RemoveBackButtonListnerFromTop(this);
    }

    public void OnBackClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();

        ConfirmationPopup.Singleton.Show("quit_confirmation_id", this, ConfirmationPopup.Mode.OK_Cancel);
    }

    public void OnPopupFinished(ConfirmationPopup.Choice choice)
    {
        if (choice == ConfirmationPopup.Choice.OK)
        {
            // Choosing OK in the quit prompt exits the application.
            Application.Quit();
        }
    }

    public void OnOptionsClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();

        m_optionsWindow.Show();
    }

    public void OnBarrierUnlocked()
    {
        // Redraws every map button under this screen; GetComponentsInChildren without
        // includeInactive skips buttons on inactive objects.
        FreePlayMapBtnBase[] barriers = GetComponentsInChildren<FreePlayMapBtnBase>();

        for (int i = 0; i < barriers.Length; ++i)
        {
            barriers[i].RefreshVisualization();
        }
    }

    public void OnContestsClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();

        ShowContestsWindow();
    }

    public void ShowContestsWindow()
    {
		MenuScreensManager.Singleton.ShowScreen(MenuScreen.EScreenTpe.ContestsScreen, HidablePanel.AnimMode.None);
    }

    public void OnCompanionsClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();

        ShowCompanionsWindow();
    }

    public void ShowCompanionsWindow()
    {
        m_companionWindow.Show();
    }

    public void OnRewardsClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();

        ShowRewardsWindow();
    }

    public void ShowRewardsWindow()
    {
        m_rewardsWindow.Show();
    }

    public void OnShopClicked()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();

        ShopPopup.Singleton.Show(null);
    }
}
