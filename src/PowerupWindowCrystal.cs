/*
 * Shows one crystal reward slot in the powerup window, with the reward read from the config by
 * index. The current slot gets the highlight shadow and a pulsing resizer. Other slots keep the
 * shadow color captured in Awake and show white if used or the disabled color if not.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupWindowCrystal : MonoBehaviour
{
    public Image m_crystalImage;
    public PingPongResizer m_resizer;
    public Text m_amoutText;
    private int m_reward = 0;

    public Image m_shadow;
    private Color m_initialShadowColor = Color.white;
    public Color m_currentShadowColor = Color.white;
    public Color m_disabledColor = Color.black;

    void Awake()
    {
        m_initialShadowColor = m_shadow.color;
    }


    public void Initialize(int crystalIdx, bool isCurrent, bool wasUsed)
    {
        // An index outside crystalsForPowerups throws.
        m_reward = GameConfigManager.Singleton.ConfigData.crystalsForPowerups[crystalIdx];
        m_amoutText.text = "+" + m_reward.ToString();

        if (isCurrent)
        {
            m_shadow.color = m_currentShadowColor;
            m_crystalImage.color = Color.white;
            m_resizer.EnableAndRestart();
        }
        else
        {
            if (wasUsed)
                m_crystalImage.color = Color.white;
            else
                m_crystalImage.color = m_disabledColor;
            m_shadow.color = m_initialShadowColor;
            m_resizer.Disable();
        }
    }
}
