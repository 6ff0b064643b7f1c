/*
 * Lets the player pick a minigame difficulty for a minigame floor. InitializeSelf must run first:
 * it binds the floor, shows gem prices for tiers the floor level has not unlocked, and themes the
 * buttons by the floor's resource. OnClickDifficulty checks charges, then starts a free or a
 * gem-paid start coroutine. Either coroutine sets the in-progress flag, launches a charge
 * animation toward the chosen button, waits two seconds, logs analytics and loads the game scene.
 * The flag blocks further difficulty clicks and closing the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayMinigameWindow : UIWindow
{
    /// <summary>
    /// OnClickDifficulty casts its int argument to this enum: 0 Easy, 1 Medium, 2 Hard.
    /// </summary>
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard
    }

    public Button m_playEasyButton;
    public Button m_playMediumButton;
    public Button m_playHardButton;

    /// <summary>
    /// Gem costs, charged only while the floor level is below 1 for Medium or below 2 for Hard.
    /// </summary>
    public int m_premiumPriceMedium = 2;
    public int m_premiumPriceHard = 4;

    public Transform m_canvasTransfrom;

    public MinigameChargeMover m_rabbitMinigameChargeMover;
    public Transform m_rabbitMinigameChargeMoverStartingPosition;
    public Transform m_rabbitMinigameChargeMoverEasyEndPosition;
    public Transform m_rabbitMinigameChargeMoverMediumEndPosition;
    public Transform m_rabbitMinigameChargeMoverHardEndPosition;

    public Transform m_premiumPriceMediumParent;
    public Transform m_premiumPriceHardParent;

    public Text m_premiumPriceMediumText;
    public Text m_premiumPriceHardText;

    public Text m_minigameRechargeTimerText;
    public Text m_minigameChargesAvabileText;
    public Button m_rechargeChargesInMinigameButton;
    public Text m_minigameRechargePrice;

    public Image m_easyButtonGlow;
    public Image m_mediumButtonGlow;
    public Image m_hardButtonGlow;
    private MinigameFloor m_minigameFloor;

    /// <summary>
    /// Only ever set to true in this class, so once a start begins the window stays locked until
    /// the scene changes.
    /// </summary>
    private bool m_minigameStartProcedureInProgress = false;
    private const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Minigame;

    [System.Serializable]
    public struct MinigameButtonsSprites
    {
        public ResourceManager.ResourcesTypes m_minigameResourceType;
        public Sprite m_easyButtonSprite;
        public Sprite m_mediumButtonSprite;
        public Sprite m_hardButtonSprite;
    }

    /// <summary>
    /// Matched against the floor's resource type; the first match supplies the three button
    /// sprites, and with no match the buttons keep their current sprites.
    /// </summary>
    [SerializeField] private MinigameButtonsSprites[] m_minigameButtonSpritesTable;

    protected override void Update()
    {
        base.Update();
        // Refreshed every frame from the floor, which needs InitializeSelf to have set
        // m_minigameFloor before the first Update.
        m_minigameRechargeTimerText.text = m_minigameFloor.MinigameChargeTimer;
    }

    public void InitializeSelf(MinigameFloor minigameFloor)
    {
        m_minigameFloor = minigameFloor;
        int floorLvl = minigameFloor.GetFloorLvl();
        // Floor level 0 shows both price tags, level 1 shows only Hard, and level 2 or above shows
        // neither. These match the thresholds in OnClickDifficulty.
        m_premiumPriceMediumParent.gameObject.SetActive(floorLvl < 1);
        m_premiumPriceHardParent.gameObject.SetActive(floorLvl < 2);
        m_premiumPriceMediumText.text = m_premiumPriceMedium.ToString();
        m_premiumPriceHardText.text = m_premiumPriceHard.ToString();
        // The recharge price label is set to the fixed text 10.
        m_minigameRechargePrice.text = 10.ToString();
        m_mediumButtonGlow.gameObject.SetActive(false);
        //select buttonsprites to match the correct color themes
        for (int i = 0; i < m_minigameButtonSpritesTable.Length; i++)
        {
            if (m_minigameButtonSpritesTable[i].m_minigameResourceType == m_minigameFloor.GetMinigameResource)
            {
                m_playEasyButton.image.sprite = m_minigameButtonSpritesTable[i].m_easyButtonSprite;
                m_playMediumButton.image.sprite = m_minigameButtonSpritesTable[i].m_mediumButtonSprite;
                m_playHardButton.image.sprite = m_minigameButtonSpritesTable[i].m_hardButtonSprite;
                break;
            }
        }

        SetRabbitVisuals();
    }

    public override void OnCloseClicked()
    {
        if (m_minigameStartProcedureInProgress)
            return;

        base.OnCloseClicked();
    }

    public void OnClickDifficulty(int diff)
    {
        // Values outside 0 to 2 match no branch below, so nothing starts.
        Difficulty difficulty = (Difficulty) diff;
        if (m_minigameStartProcedureInProgress)
            return;

        // Without a charge, nothing is paid or started; the no-charges window opens instead.
        if (m_minigameFloor.MinigameChargesAvabile <= 0)
        {
            OnNotEnoughtChargesToPlayMinigame();
            return;
        }

        if (difficulty == Difficulty.Easy)
            StartCoroutine(StartMinigameDelayed(m_minigameFloor.GetRandomEasyLevelID(), difficulty));
        else if (difficulty == Difficulty.Medium)
        {
            // Below floor level 1, Medium costs gems; from level 1 it is free.
            if (m_minigameFloor.GetFloorLvl() < 1)
                StartCoroutine(StartMinigameDelayedWithCostIfPossible(m_minigameFloor.GetRandomMediumLevelID(),
                    m_premiumPriceMedium, m_premiumPriceMediumParent.gameObject, difficulty));
            else
                StartCoroutine(StartMinigameDelayed(m_minigameFloor.GetRandomMediumLevelID(), difficulty));
        }
        else if (difficulty == Difficulty.Hard)
        {
            // Below floor level 2, Hard costs gems; from level 2 it is free.
            if (m_minigameFloor.GetFloorLvl() < 2)
                StartCoroutine(StartMinigameDelayedWithCostIfPossible(m_minigameFloor.GetRandomHardLevelID(),
                    m_premiumPriceHard, m_premiumPriceHardParent.gameObject, difficulty));
            else
                StartCoroutine(StartMinigameDelayed(m_minigameFloor.GetRandomHardLevelID(), difficulty));
        }
    }

    IEnumerator StartMinigameDelayedWithCostIfPossible(int loadlevel, int cost, GameObject premiumIconPos,
        Difficulty difficulty)
    {
        // With too few gems, only a popup shows: nothing is spent and the flag stays unset, so the
        // player can try again.
        if (ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Gems) < cost)
        {
            ConfirmationPopup.Singleton.Show("not_enough_gems", null, ConfirmationPopup.Mode.OK_Only);
            yield break;
        }

        // Gems are taken before the in-progress flag is set, and the decrease effect is shown at
        // the price tag's position.
        ResourceManager.Singleton.AddResource(-cost, ResourceManager.ResourcesTypes.Gems,
            ResourceSourceCategory.Minigame, "StartMinigame", ResourceManager.AddMode.AllOrNth, true);
        m_minigameStartProcedureInProgress = true;
        ResourceManagerVisual.Singleton.ShowDecreaseEffect(premiumIconPos.transform.position, -cost,
            ResourceManager.ResourcesTypes.Gems);
        StartChargeMovmentAnimation(difficulty);
        m_minigameFloor.OnMinigameStarted();
        // Gives the charge animation two seconds before the scene loads.
        yield return new WaitForSeconds(2f);
        PlayerAnalyticsManager.Singleton.OnMinigameLaunch(m_minigameFloor.GetMinigameResource, loadlevel, difficulty);
        // The first argument combines the frame count and the current millisecond so it varies
        // between launches; e.g. frame 1200 at millisecond 345 gives 1545.
        InformationExchanger.Singleton.LoadGameScene(
            Time.frameCount + TimeManagerTD.Singleton.GetCurrDateTime().Millisecond,
            InformationExchanger.ContestTypes.FreePlay,
            loadlevel
            , 0
        );
    }

    IEnumerator StartMinigameDelayed(int loadlevel, Difficulty difficulty)
    {
        // Free path: no gem check, and the floor is told the minigame started only after the wait
        // and analytics.
        m_minigameStartProcedureInProgress = true;
        StartChargeMovmentAnimation(difficulty);
        yield return new WaitForSeconds(2f);
        PlayerAnalyticsManager.Singleton.OnMinigameLaunch(m_minigameFloor.GetMinigameResource, loadlevel, difficulty);
        m_minigameFloor.OnMinigameStarted();
        InformationExchanger.Singleton.LoadGameScene(
            Time.frameCount + TimeManagerTD.Singleton.GetCurrDateTime().Millisecond,
            InformationExchanger.ContestTypes.FreePlay,
            loadlevel
            , 0
        );
    }

    private void StartChargeMovmentAnimation(Difficulty difficulty)
    {
        // Shows the count one lower in advance, floored at 0; e.g. 3 charges show as 2 and 0 stays
        // 0.
        m_minigameChargesAvabileText.text = Mathf.Max(m_minigameFloor.MinigameChargesAvabile - 1, 0).ToString();
        // Each branch lights that difficulty's button glow and spawns a charge mover under the
        // canvas, flying from the shared start point to that button's end point; Easy is the
        // fallback branch.
        if (difficulty == Difficulty.Hard)
        {
            m_hardButtonGlow.gameObject.SetActive(true);
            MinigameChargeMover charge = Instantiate<MinigameChargeMover>(m_rabbitMinigameChargeMover,
                m_canvasTransfrom);
            charge.m_startPoint = m_rabbitMinigameChargeMoverStartingPosition.position;
            charge.m_endPoint = m_rabbitMinigameChargeMoverHardEndPosition.position;
        }
        else if (difficulty == Difficulty.Medium)
        {
            m_mediumButtonGlow.gameObject.SetActive(true);
            MinigameChargeMover charge = Instantiate<MinigameChargeMover>(m_rabbitMinigameChargeMover,
                m_canvasTransfrom);
            charge.m_startPoint = m_rabbitMinigameChargeMoverStartingPosition.position;
            charge.m_endPoint = m_rabbitMinigameChargeMoverMediumEndPosition.position;
        }
        else
        {
            m_easyButtonGlow.gameObject.SetActive(true);
            MinigameChargeMover charge = Instantiate<MinigameChargeMover>(m_rabbitMinigameChargeMover,
                m_canvasTransfrom);
            charge.m_startPoint = m_rabbitMinigameChargeMoverStartingPosition.position;
            charge.m_endPoint = m_rabbitMinigameChargeMoverEasyEndPosition.position;
        }
    }

    public void SetRabbitVisuals()
    {
        m_minigameRechargeTimerText.text = m_minigameFloor.MinigameChargeTimer;
        m_minigameChargesAvabileText.text = m_minigameFloor.MinigameChargesAvabile.ToString();
        // The recharge button appears only when no charges are left.
        if (m_minigameFloor.MinigameChargesAvabile <= 0)
        {
            m_rechargeChargesInMinigameButton.gameObject.SetActive(true);
        }
        else
        {
            m_rechargeChargesInMinigameButton.gameObject.SetActive(false);
        }
    }

    public void OnRechargeMinigameCharges()
    {
        m_minigameFloor.OnRechargeMinigameChargesClicked();
        // Texts and the recharge button are refreshed after the floor handles the recharge.
        SetRabbitVisuals();
    }

    public void OnNotEnoughtChargesToPlayMinigame()
    {
        UIManager.Singleton.OpenNoChargesForMinigameWindow(m_minigameFloor, this);
    }
}
