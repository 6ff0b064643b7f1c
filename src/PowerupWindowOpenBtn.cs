/*
 * Button that shows either its free visuals or its amount visuals, depending on
 * LevelPowerupsManager.ShouldPowerupBeFree, and shows the powerup count. TopHUDController calls
 * Refresh after powerup use and when the shop closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupWindowOpenBtn : MonoBehaviour
{
    private AnimatedButton m_btn;

    public Transform[] m_freeParents;
    public Transform[] m_amountParents;
    public Text m_amountText;

    // Use this for initialization
    void Start()
    {
        m_btn = GetComponentInChildren<AnimatedButton>();

        Refresh();

        // The button is hidden only when the debug option is off and the tutorial says the user
        // does not yet know powerups.
        if (GameVersionManager.Singleton.IsDebugOptionEnabled(GameVersionManager.EDebugOptions.POWERUP_MENU_ALWAYS_VISIBLE) == false)
        {
            if (TutorialManager.Singleton.DoesUserKnowPowerups() == false)
            {
                m_btn.gameObject.SetActive(false);
            }
        }
    }

    public void Refresh()
    {
        bool shouldBeFree = LevelPowerupsManager.Singleton.ShouldPowerupBeFree;

        for (int i = 0; i < m_freeParents.Length; ++i)
        {
            m_freeParents[i].gameObject.SetActive(shouldBeFree);
        }

        for (int i = 0; i < m_amountParents.Length; ++i)
        {
            m_amountParents[i].gameObject.SetActive(!shouldBeFree);
        }

        int numPowerups = PowerupsManager.Singleton.GetTotalPowerupsNum();

        // Powerup id 2, which TopHUDController spends on extra moves at level end, is left out of
        // the displayed count.
        numPowerups -= PowerupsManager.Singleton.GetPowerupAmount(2);

        m_amountText.text = numPowerups.ToString();

        // The button is put in its prompted state exactly when the powerup is free.
        m_btn.SetPrompedForInteractionState(shouldBeFree);
    }
}
