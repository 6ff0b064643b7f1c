/*
 * Shows and hides the powerup globe panel through animator states, and handles drag-and-drop of
 * powerup buttons. During a drag board clicks are blocked. On drop the shop opens, or the powerup
 * is used: crystals are awarded, the stock changes, analytics is told and the globe panel is
 * toggled. Powerup counts on the open button and the panel buttons are refreshed after changes and
 * when the shop closes, which it hears as the shop's listener.
 */
using UnityEngine;

//Controls the animation of the top HUD
public class TopHUDController : MonoBehaviour, ShopPopup.Listner
{
    private Animator m_animator;
    const string c_showGlobesAnimName = "TopHUDWithGlobesIdle";
    const string c_hideGlobesAnimName = "TopHUDWithGlobesToNoGlobes";

    bool m_globesVisible = false;
    public PowerupWindowOpenBtn m_openBtn;
    public PowerupAnimation m_powerupAnimation;

    public enum EDragResults
    {
        StartPowerup = 0,
        Nothing,
        OpenShop
    }

    /// <summary>
    /// Set from drag start to drag end, and null when no drag is in progress.
    /// </summary>
    public PowerupWindowBtn DraggedBtn { get; private set; }

    public bool GlobesVisible { get { return m_globesVisible; } }

    void Awake()
    {
        m_animator = GetComponent<Animator>();            
    }

    /// <summary>
    /// The public entry plays a click sound, while the internal toggle used after a powerup drop
    /// plays none.
    /// </summary>
    public void ToggleGlobesVisState()
    {
        SharedSoundsManager.Singleton.PlayButtonClick();
        ToggleGlobesVisStateInternal();
    }

	/// <summary>Hides or shows globes</summary>
    private void ToggleGlobesVisStateInternal()
    {
        if (m_globesVisible)
        {
            m_animator.Play(c_hideGlobesAnimName, 0, 0.0f);
        }
        else
        {
            m_animator.Play(c_showGlobesAnimName, 0, 0.0f);
        }
        // The flag flips after the animation is chosen, so it always matches the state just
        // played.
        m_globesVisible = !m_globesVisible;

        RefreshPowerupAmounts();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Reports the extra moves use, then applies powerup id 2 as a paid use, which takes it from
    /// the stock.
    /// </summary>
    public void UseAddMovesPowerupOnGameEnd()
    {
        PlayerAnalyticsManager.Singleton.OnExtraMovesOnLevelEndUsed();
        int crystalsAmount = PerformCommonUsePowerupActions(2, false);
    }

    public void OnPowerupDragStart(PowerupWindowBtn btn)
    {
        DraggedBtn = btn;
        // Stop clicks to board
        GameBoard.Singleton.SetBoardClickable(false);
    }

    public void OnPowerupDragEnd(PowerupWindowBtn btn, EDragResults result)
    {
        // Enable clicks to board
        GameBoard.Singleton.SetBoardClickable(true);

        DraggedBtn = null;
        // OpenShop opens the shop with this object as listener, so OnShopHidden refreshes counts.
        // Nothing only restores board clicks.
        if (result == EDragResults.OpenShop)
        {
            ShopPopup.Singleton.Show(this);
        }

        if (result == EDragResults.StartPowerup)
        {
            // A use can be free only when the next contest type is not Fake and the level manager
            // says powerups are free.
            bool canBeFree = false;
            if (InformationExchanger.Singleton.m_nextContestTpe != InformationExchanger.ContestTypes.Fake)
            {
                canBeFree = LevelPowerupsManager.Singleton.ShouldPowerupBeFree;
            }

            int crystalsAmount = PerformCommonUsePowerupActions(btn.m_powerupId, canBeFree);
            m_powerupAnimation.ShowForPowerup(btn.m_powerupId, crystalsAmount);
            PlayerAnalyticsManager.Singleton.OnPowerupUsed(btn.m_powerupId);

            RefreshPowerupAmounts();
            // Toggles the globe panel the button was dragged from, closing it when it is visible.
            ToggleGlobesVisStateInternal();
        }

        RefreshPowerupAmounts();
    }

    public int PerformCommonUsePowerupActions(int powerupId, bool isFree)
    {
        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.PowerupUsed, 1, true);

        // The reward depends on how many powerups were used this level. With crystalsForPowerups
        // {5, 10, 20}, the 1st use gives 5, the 2nd 10, and the 3rd and every later use 20, the
        // last entry.
        int crystalsAmount = GameConfigManager.Singleton.ConfigData.crystalsForPowerups[GameConfigManager.Singleton.ConfigData.crystalsForPowerups.Length - 1];

        if (LevelPowerupsManager.Singleton.NumPowerupsUsed < GameConfigManager.Singleton.ConfigData.crystalsForPowerups.Length)
        {
            crystalsAmount = GameConfigManager.Singleton.ConfigData.crystalsForPowerups[LevelPowerupsManager.Singleton.NumPowerupsUsed];
        }

        CompanionManager.Singleton.AddCrystals(crystalsAmount);

        // Free uses leave the powerup stock unchanged but still award crystals and are still
        // passed to LevelPowerupsManager.OnPowerupUsed.
        if (!isFree)
        {
            PowerupsManager.Singleton.OnPowerupUsed(powerupId);
        }

        // Called after the crystal amount is chosen, so this use reads the count of uses before
        // it.
        LevelPowerupsManager.Singleton.OnPowerupUsed();

        return crystalsAmount;
    }

    public void OnShopHidden()
    {
        RefreshPowerupAmounts();
    }

    void RefreshPowerupAmounts()
    {
        m_openBtn.Refresh();

        // GetComponentsInChildren without arguments finds only active buttons, so buttons under an
        // inactive parent are not refreshed here.
        PowerupWindowBtn[] btns = GetComponentsInChildren<PowerupWindowBtn>();
        for (int i = 0; i < btns.Length; ++i)
        {
            btns[i].RefreshAmountVisualization();
        }
    }
}
