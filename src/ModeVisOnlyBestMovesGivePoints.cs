/*
 * Lists the scores of the best moves, padding unused lines with dashes. Update polls the mode and
 * rewrites the texts only when the board is idle and the total score has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeVisOnlyBestMovesGivePoints : ModeVisBase
{
    public Text[] m_moveTexts;

    /// <summary>
    /// Starts at -1 so that the first idle frame with any other total fills the texts.
    /// </summary>
    private int m_displayedTotalScore = -1;

    private const string c_dotsText = "-----";

    public override void Start()
    {
    }

    public override void InitializeForFreePlayLvl(CampaignLvl lvl)
    {
        for (int i = 0; i < m_moveTexts.Length; ++i)
        {
            m_moveTexts[i].text = c_dotsText;
        }
    }

    public override void Update()
    {
        if (GameModeManager.Singleton == null)
        {
            // Without a game manager the component turns itself off and stops polling.
            this.enabled = false;
            return;
        }

        GameModeOnlyBestMovesGivePoints mode = GameModeManager.Singleton.CurrGameMode as GameModeOnlyBestMovesGivePoints;

        // Waits until the board settles so that scores are not shown mid-move.
        if (GameBoard.Singleton.IsBoardBusy())
        {
            return;
        }

        if (mode.TotalScore == m_displayedTotalScore)
        {
            // already updated
            return;
        }

        m_displayedTotalScore = mode.TotalScore;
        // BestMovesScores.Count must not exceed m_moveTexts.Length.
        for (int i = 0; i < mode.BestMovesScores.Count; ++i)
        {
            m_moveTexts[i].text = mode.BestMovesScores[i].ToString();
        }
        for (int i = mode.BestMovesScores.Count; i < m_moveTexts.Length; ++i)
        {
            m_moveTexts[i].text = c_dotsText;
        }

        base.Update();
    }

    public override void SwitchVisToDescWindowMode()
    {
        // Enlarges the flat picture by 1.1; z scale stays 1.
        transform.localScale = new Vector3(1.1f, 1.1f, 1f);
        // Moves the visual 10 local units down, and each call adds another 10.
        transform.localPosition = transform.localPosition + new Vector3(0, -10f, 0);
    }
}
