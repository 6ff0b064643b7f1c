/*
 * Shows two rows of balls, the colours that score now and the colours that will score next. Start
 * fetches the current mode, registers as its listener and fills both rows from the mode's lists.
 * OnDestroy unregisters only if Start got that far. OnBoardIdle redraws from fresh lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModeVisColorsChangeEachTap : ModeVisBase, GameModeBase.IListener, GameModeColorsChangeEachTap.IGameModeColorsChangeListener
{

    public ModeVisBall[] m_currentBalls;
    public ModeVisBall[] m_nextBalls;

    private GameModeColorsChangeEachTap mode;

    public override void Start()
    {
        if (GameModeManager.Singleton == null)
        {
            return;
        }


        // The current mode must be GameModeColorsChangeEachTap, otherwise the cast yields null and
        // AddListener fails.
        mode = GameModeManager.Singleton.CurrGameMode as GameModeColorsChangeEachTap;
        mode.AddListener(this);

        InitializeInternal(mode.ColorsThatGivePoints, mode.NextColorsThatGivePoints);

    }

    public override void OnDestroy()
    {
        if (mode != null)
            mode.RemoveListener(this);
    }

    public override void InitializeForFreePlayLvl(CampaignLvl lvl)
    {
        // The colours are drawn when the level starts, so both rows stay empty here.
        List<GameBall.Tpe> colorsThatGivePoints = new List<GameBall.Tpe>();
        List<GameBall.Tpe> nextColorsThatGivePoints = new List<GameBall.Tpe>();
        InitializeInternal(colorsThatGivePoints, nextColorsThatGivePoints);
    }
   
    public void OnBoardIdle(List<GameBall.Tpe> currentBalls, List<GameBall.Tpe> nextBalls)
    {
        // Replaces both rows with the given lists.
        InitializeInternal(currentBalls, nextBalls);
    }

    public void InitializeInternal(List<GameBall.Tpe> currentBalls, List<GameBall.Tpe> nextBalls)
    {
        // Hides every slot first so that a shorter list does not leave stale balls visible.
        for (int i = 0; i < m_currentBalls.Length; ++i)
        {
            m_currentBalls[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_nextBalls.Length; ++i)
        {
            m_nextBalls[i].gameObject.SetActive(false);
        }

        // Each list must fit its row, that is currentBalls.Count must not exceed
        // m_currentBalls.Length and nextBalls.Count must not exceed m_nextBalls.Length.
        for (int i = 0; i < currentBalls.Count; ++i)
        {
            m_currentBalls[i].gameObject.SetActive(true);
            m_currentBalls[i].ShowWithAccesory(currentBalls[i], ModeVisBall.Accessories.None);
        }

        for (int i = 0; i < nextBalls.Count; ++i)
        {
            m_nextBalls[i].gameObject.SetActive(true);
            m_nextBalls[i].ShowWithAccesory(nextBalls[i], ModeVisBall.Accessories.None);
        }

    }
}
