/*
 * Shows the combo the mode requires as "x" followed by the number, for example "x4". The value
 * comes from the live mode or is computed for a free-play level.
 */
using UnityEngine;
using UnityEngine.UI;

// use this to handle game mode visualization in my popup description
public class ModeVisHighCombosGivePoints : ModeVisBase
{
    public Text m_comboText;

    public override void Start()
    {
        if (GameModeManager.Singleton == null)
        {
            return;
        }

        // The current mode must be GameModeHighCombosGivePoints, otherwise mode is null here.
        GameModeHighCombosGivePoints mode = GameModeManager.Singleton.CurrGameMode as GameModeHighCombosGivePoints;
        InitializeInternal(mode.RequiredCombo);

    }

    public override void InitializeForFreePlayLvl(CampaignLvl lvl)
    {
        InitializeInternal(GameModeHighCombosGivePoints.GetRequiredComboForFreePlayLevel(lvl));
    }

    private void InitializeInternal(int retuiredCombo)
    {
        m_comboText.text = "x" + retuiredCombo.ToString();
    }

    public override void SwitchVisToSignWindowMode()
    {
        // Enlarges x and y by 1.25 and keeps z at 1.
        transform.localScale = new Vector3(1.25f, 1.25f, 1.0f);
    }
}
