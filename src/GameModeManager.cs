using System.Collections;
using UnityEngine;

/// <summary>
/// Starts a level: builds its game mode from the level's mode configuration, lays out the board
/// (the drag board for the drag mode), picks the goal, starts the tutorial and the HUD sign, and
/// shows the mode and goal windows.
/// </summary>
public class GameModeManager : MonoBehaviour
{
    public static GameModeManager Singleton { get; private set; }

    /// <summary>
    /// The drag board's object, shown only in the drag mode.
    /// </summary>
    public GameObject m_padBoard;

    public GameModeBase CurrGameMode { get; private set; }
    public GameConditionBase GameCondition { get; private set; }

    void Awake()
    {
        Singleton = this;

        CampaignLvl lvl = TDLevelManager.m_Singleton.m_lvl;
        CurrGameMode = CreateGameMode(GameConfigManager.Singleton.ConfigData.GetGameModeDesc(lvl.ModeConfigNumber).ForLevel(lvl));
    }

    void Start()
    {
        bool dragMode = CurrGameMode.Tpe == GameModeBase.GameModeType.DragBasicMode;
        m_padBoard.SetActive(dragMode);
        if (dragMode)
            GameBoardPad.Singleton.Initialize();
        else
            GameBoard.Singleton.Initialize();

        // The goal depends on the board, so it is picked once the board is laid out.
        GameCondition = GameConditionBase.CreateBestMatchingCondition();

        TutorialManager.Singleton.Initialize();
        HUDGameModeDescControl.Singleton.Initialize();
        StartCoroutine(ShowGameStartWindows());
    }

    void OnDestroy()
    {
        Singleton = null;
    }

    private GameModeBase CreateGameMode(GameConfigData.GameModeDesc desc)
    {
        switch (desc.tpe)
        {
            case GameModeBase.GameModeType.TimeMode:
                return new GameModeTimeMode(desc);
            case GameModeBase.GameModeType.ColorsChangeEachTap:
                return new GameModeColorsChangeEachTap(desc);
            case GameModeBase.GameModeType.HighCombosGivePoints:
                return new GameModeHighCombosGivePoints(desc);
            case GameModeBase.GameModeType.OneColorGivePoints:
                return new GameModeOneColorGivePoints(desc);
            case GameModeBase.GameModeType.OnlyBestMovesGivePoints:
                return new GameModeOnlyBestMovesGivePoints(desc);
            case GameModeBase.GameModeType.SomeBallsGiveSomeTake:
                return new GameModeSomeBallsGiveSomeTake(desc);
            case GameModeBase.GameModeType.SomeColorsGivePoints:
                return new GameModeSomeColorsGivePoints(desc);
            case GameModeBase.GameModeType.DragBasicMode:
                return new GameModeDragBasicMode(desc);
            default:
                return new GameModeBase(desc);
        }
    }

    /// <summary>
    /// The mode window first; a goal other than stars follows once the mode window has closed.
    /// </summary>
    private IEnumerator ShowGameStartWindows()
    {
        ModeDescWindow.Singleton.ShowForGameStart(HUDGameModeDescControl.Singleton.GetModeVisForCurrMode());
        if (GameCondition.Tpe == GameConditionBase.EConditionTpe.AchieveStars)
            yield break;

        while (!ModeDescWindow.Singleton.m_window.gameObject.activeSelf)
            yield return null;
        while (ModeDescWindow.Singleton.m_window.gameObject.activeSelf)
            yield return null;
        ConditionDescWindow.Singleton.ShowForGameStart();
    }

    /// <summary>
    /// The HUD sign's button: the mode window again.
    /// </summary>
    public void OnModeSignClicked()
    {
        ModeDescWindow.Singleton.Show(HUDGameModeDescControl.Singleton.GetModeVisForCurrMode());
    }
}
