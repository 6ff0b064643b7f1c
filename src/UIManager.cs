/*
 * Holds a scene-wide window stack and handles the back button. UIWindow.OpenWindow pushes a window
 * here and CloseWindow pops it, and the stack index returned by PushWindowObject sets the window's
 * depth. While any window is on the stack, QuestsManager.StopQuestManager is held true. The Open
 * methods prepare a specific window with its data and then open it, and OnBackClicked closes the
 * top window or, with none open, asks to quit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a stack of opened windows. Only the window on top is active, the ones underneath are set to inactive. Everything is connected to UIWindow class.
/// </summary>
public class UIManager : MonoBehaviour, ConfirmationPopup.Listner, TDClickManager.BackListner
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject.
    /// </summary>
    private static UIManager m_singleton = null;

    public PlayMinigameWindow m_playMinigame;
    public RabbitShop m_rabbitShop;
    public FloorShop m_floorShop;
    public ResidentialFloorDetailsWindow m_residentialFloorDetailsWindow;
    public DefaultFloorDetails m_floorDetailsWindow;
    public NotEnoughResourcesWindow m_notEnoughtResources;
    public RabbitInfo m_rabbitInfo;
    public ChooseWorkplaceForRabbitWindow m_chooseWorkplaceForRabbitWindow;
    public OrderWindow m_orderWindow;
    public MagazineWindow m_magazineWindow;
    public LevelUpWindow m_levelUpWindow;
    public NoChargesForMinigameWindow m_noChargesForMinigameWindow;
    public SettingsMenuWindow m_settingsMenuWindow;
    public ChooseRabbitWindow m_chooseRabbitWindow;
    public CutSceenView m_cutSceenView;
    public PaintMinigameWindow m_paintMinigameWidnow;
    public FitShapesMinigameWidnow m_fitShapeMinigameWindow;
    public EnergyDrinksMinigameWindow m_energyDrinksMinigameWindow;
    public Transform m_hudButtonCanvas;
    public QuestVisualController m_questVisualization;
    public ResourceHUDCanvasController m_resourceHudCanvasController;

    private List<UIWindow> m_windowObjects = new List<UIWindow>();

    public static UIManager Singleton
    {
        get
        {
            return m_singleton;
        }
    }

    void Awake()
    {
        if (m_singleton == null)
            m_singleton = this;
        else if (m_singleton != this)
            Destroy(gameObject);
    }

    private void Start()
    {
        // Hands this object to TDClickManager as a back-button listener; OnBackClicked is the
        // BackListner callback.
        TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(this);
    }

    private void Update()
    {
        // Polls the stack each frame: the quest manager is stopped while a window is open and
        // released once the stack is empty, and each branch writes only when the flag disagrees.
        if( m_windowObjects.Count > 0 && !QuestsManager.Singleton.StopQuestManager )
        {
            QuestsManager.Singleton.StopQuestManager = true;
        }
        else if (QuestsManager.Singleton.StopQuestManager && m_windowObjects.Count == 0)
        {
            QuestsManager.Singleton.StopQuestManager = false;
        }
    }

    public int PushWindowObject(UIWindow newWindow)
    {
        if(m_windowObjects.Count > 0)
        {
            // Only the previous top loses its active flag, since the windows further down were
            // already inactive.
            m_windowObjects[m_windowObjects.Count - 1].SetWindowToInactive();
        }
        newWindow.SetWindowToActive();
        m_windowObjects.Add(newWindow);

        // Set here as well as in Update so the quest manager stops without waiting for the next
        // Update.
        QuestsManager.Singleton.StopQuestManager = true;
        // Returns the zero-based depth of the new window: the first window gets 0 and the third
        // gets 2, which UIWindow turns into z offsets 0 and -4.
        return m_windowObjects.Count - 1;
    }

    public void PopWindowObject(UIWindow window)
    {
        if (m_windowObjects.Count > 0)
        {
            // List.Remove drops the given window wherever it sits and does nothing if it is
            // absent, so closing a window that is not on top leaves the top unchanged.
            m_windowObjects.Remove(window);
        }

        if (m_windowObjects.Count > 0)
        {
            // The new top is marked active again. With an empty stack nothing is reactivated, and
            // Update then releases the quest manager.
            m_windowObjects[m_windowObjects.Count - 1].SetWindowToActive();
        }
    }

    private bool ShowWindow(UIWindow uiObject)
    {
        // Opens only a window that is not already open and returns whether it opened it, so
        // callers can skip initializing a window that is already showing.
        if (!uiObject.IsWindowOpened())
        {
            uiObject.OpenWindow();
            return true;
        }
        return false;
    }

    public bool OpenWindow(UIWindow uiObject)
    {
        return this.ShowWindow(uiObject);
    }

    public bool IsAnyWindowOpen()
    {
        if (m_windowObjects.Count > 0)
            return true;
        return false;
    }

    public void OnBackClicked()
    {
        // Back closes the top window through its own OnCloseClicked, so subclasses that override
        // it run their close logic. With no windows open it asks for exit confirmation with this
        // object as listener, and OnPopupFinished quits on OK.
        if (m_windowObjects.Count > 0)
            m_windowObjects[m_windowObjects.Count - 1].OnCloseClicked();
        else
            ConfirmationPopup.Singleton.Show("exit_game", this, ConfirmationPopup.Mode.OK_Cancel);
    }

    public void OnPopupFinished(ConfirmationPopup.Choice choice)
    {
        if (choice == ConfirmationPopup.Choice.OK)
        {
            Application.Quit();
        }
    }

    public void OpenRabbitShop(ResidentialFloor rabbitFloor)
    {
        // InitializeSelf runs before ShowWindow, so an already-open shop is refilled with the new
        // floor even though it is not opened a second time.
        m_rabbitShop.InitializeSelf(rabbitFloor);
        this.ShowWindow(this.m_rabbitShop);
    }

    public void OpenFloorShop(TowerFloorHolder floorHolder)
    {
        m_floorShop.InitializeSelf(floorHolder);
        this.ShowWindow(this.m_floorShop);
    }

    public void OpenResidentialFloorDetails(ResidentialFloor floor)
    {
        m_residentialFloorDetailsWindow.InitializeSelf(floor);
        this.ShowWindow(this.m_residentialFloorDetailsWindow);
    }

    public void OpenFloorDetails(TowerFloor floor)
    {
        m_floorDetailsWindow.InitializeSelf(floor);
        this.ShowWindow(this.m_floorDetailsWindow);
    }

    public void OpenNotEnoughtresourcesWindow(UnityEngine.Events.UnityAction<bool> action, int neededAmount, ResourceManager.ResourcesTypes tpe)
    {
        // Here the window is filled only when ShowWindow opened it, so an already-open window
        // keeps its current content.
        if (this.ShowWindow(this.m_notEnoughtResources))
        {
            this.m_notEnoughtResources.Initialize(action, neededAmount, tpe);
        }
    }

    public void OpenNotEnoughtresourcesWindow(UnityEngine.Events.UnityAction<bool> action, params OrderData.OrderItem[] orders)
    {
        if (this.ShowWindow(this.m_notEnoughtResources))
        {
            this.m_notEnoughtResources.Initialize(action, orders);
        }
    }

    public void OpenNoChargesForMinigameWindow(MinigameFloor m_floor, PlayMinigameWindow playMinigamewindow)
    {
        if (this.ShowWindow(this.m_noChargesForMinigameWindow))
        {
            this.m_noChargesForMinigameWindow.Initialize(m_floor, playMinigamewindow);
        }
    }

    public void OpenRabbitInfoWindow(RabbitTypes rabbitType, RabbitController rabContr)
    {
        m_rabbitInfo.FloorInitialize(rabbitType, rabContr);
        this.ShowWindow(this.m_rabbitInfo);
    }

    public void CloseRabbitInfoWindow()
    {
        this.m_rabbitInfo.OnCloseClicked();
    }

    public void OpenRabbitShopInfoWindow(RabbitTypes rabbitType, RabbitInShopData rabInShopData, RabbitShop rabShop, bool tutorial = false)
    {
        m_rabbitInfo.ShopInitialize(rabbitType, rabInShopData, rabShop, tutorial);
        // In tutorial mode the info window is prepared but not opened.
        if (!tutorial)
            this.ShowWindow(this.m_rabbitInfo);
    }
    public void OpenRabbitLevelUpWindow(RabbitController rabbitController, int[] skillsBeforeChange)
    {
        m_rabbitInfo.LevelUpInitialize(rabbitController, skillsBeforeChange);
        this.ShowWindow(this.m_rabbitInfo);
    }
    public void OnClickPlayMiniGame(MinigameFloor minigamefloor)
    {
        this.m_playMinigame.InitializeSelf(minigamefloor);
        this.ShowWindow(this.m_playMinigame);
    }

    public void OpenChooseWorkplaceForRabbitWindow()
    {
        this.ShowWindow(this.m_chooseWorkplaceForRabbitWindow);
    }

    public void OnCloseChooseWorkplaceForRabbitWindow()
    {
        this.m_chooseWorkplaceForRabbitWindow.OnCloseClicked();
    }

    public void OnOpenOrdersWindow(ReceptionFloor reception)
    {
        // The order window opens itself from the reception floor; this class does not call
        // ShowWindow for it.
        this.m_orderWindow.OpenOrdersWindow(reception);
    }

    public void OnOpenMagazineWindow(ResourceManager.StorageTypes magazineType)
    {
        this.m_magazineWindow.SetMagazineType(magazineType);
        // Calls OpenWindow directly, without the already-opened check that ShowWindow makes.
        this.m_magazineWindow.OpenWindow();
    }

    public void OnOpenLevelUpWindow()
    {
        this.m_levelUpWindow.OpenWindow();
    }

    public void OnOpenSettingsWindow()
    {
        this.m_settingsMenuWindow.OpenWindow();
    }

    public void OnOpenChooseRabbitWindow()
    {
        m_chooseRabbitWindow.Initialize();
        this.m_chooseRabbitWindow.OpenWindow();
    }

    public void OnOpenPaintMinigameWindow(Workplace workplace)
    {
        m_paintMinigameWidnow.Initialize(workplace);
        this.m_paintMinigameWidnow.OpenWindow();
    }

    public void OnOpenFirShapeMinigameWindow(Workplace workplace)
    {
        m_fitShapeMinigameWindow.Initialize(workplace);
        this.m_fitShapeMinigameWindow.OpenWindow();
    }

    public void OnOpenEnergyDrinksMinigameWindow(Workplace workplace)
    {
        m_energyDrinksMinigameWindow.Initialize(workplace);
        this.m_energyDrinksMinigameWindow.OpenWindow();
    }

    public void OnPlayMinigame(Workplace workplace)
    {
        // Chooses the minigame by what the workplace produces: blueprints open the paint minigame,
        // patents open fit shapes and travel tickets open energy drinks. Any other type opens
        // nothing.
        if (workplace.GetWorkplaceProductionType() == ResourceManager.ResourcesTypes.Blueprints)
        {
            OnOpenPaintMinigameWindow(workplace);
        }
        else if (workplace.GetWorkplaceProductionType() == ResourceManager.ResourcesTypes.Patents)
        {
            OnOpenFirShapeMinigameWindow(workplace);
        }
        else if (workplace.GetWorkplaceProductionType() == ResourceManager.ResourcesTypes.TravelTickets)
        {
            OnOpenEnergyDrinksMinigameWindow(workplace);
        }
    }

    public void HideResourceAndButtons()
    {
        // Hides the quest view, the HUD buttons and the resource HUD; ShowResourceAndButtons turns
        // the same three back on.
        m_questVisualization.gameObject.SetActive(false);
        m_hudButtonCanvas.gameObject.SetActive(false);
        m_resourceHudCanvasController.gameObject.SetActive(false);
    }

    public void ShowResourceAndButtons()
    {
        m_questVisualization.gameObject.SetActive(true);
        m_questVisualization.ShowQuest(true);
        m_hudButtonCanvas.gameObject.SetActive(true);
        m_resourceHudCanvasController.gameObject.SetActive(true);
    }

    public void StartCutSceene()
    {
        m_cutSceenView.Initialize();
        m_cutSceenView.OpenWindow();
    }

}
