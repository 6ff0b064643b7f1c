/*
 * Shows the level number, XP text and fill bar, animating toward each new XP total that
 * XPLevelManager reports. Once the animation settles on a different level, it opens the level-up
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

public class XPLevelVis : MonoBehaviour, XPLevelManager.XPChangeListener
{
    public Image m_levelBar;
    public Text m_levelNo;
    public Text m_XPOnBar;

    private XPLevelManager m_XPManager;
    private float m_XPShownOnBar;
    private int m_currentXP;
    private float m_XPShown;
    private float m_maxXPShownOnBar;
    private int m_level;
    private int m_levelShown;

    public float m_growTime = 0.8f;
    private float m_growSpeed;

    private void Awake() {
        m_XPManager = XPLevelManager.Singleton;
        m_XPManager.AddToXPChangeListenersList(this);
        // Shown XP, target XP and m_levelShown all start in sync, so nothing animates and no
        // window opens on load.
        m_XPShown = m_currentXP = m_XPManager.GetXP();
        
        UpdateValues();
        UpdateBar();
        UpdateText();

        m_levelShown = m_level;
    }

    private void Update() {
        if (m_XPShown != m_currentXP) {
            m_XPShown += m_growSpeed * Time.deltaTime;
            // Overshoot is clamped to the target so that the equality check above ends the
            // animation.
            if (m_XPShown > m_currentXP) {
                m_XPShown = m_currentXP;
            }

            UpdateValues();
            UpdateText();
            UpdateBar();
        }
        else {
            // The window opens once per animation that changes the level, even if several levels
            // were gained.
            if (m_level != m_levelShown) {
                UIManager.Singleton.OnOpenLevelUpWindow();
                m_levelShown = m_level;
            }
        }
    }

    private void UpdateValues() {
        m_level = m_XPManager.GetLevelForXP((int)m_XPShown);
        m_XPShownOnBar = m_XPManager.XPAboveLevel((int)m_XPShown, m_level);
        m_maxXPShownOnBar = m_XPManager.XPNeededForNextLevel(m_level);
    }

    private void UpdateText() {
        m_levelNo.text = m_level.ToString();
        m_XPOnBar.text = ((int)m_XPShownOnBar).ToString() + " / " + ((int)m_maxXPShownOnBar).ToString();
    }

    private void UpdateBar() {
        // For example, 50 XP inside a 300-XP step fills about 0.17.
        m_levelBar.fillAmount = m_XPShownOnBar / m_maxXPShownOnBar;
    }

    public void OnXPChanged(int currentXP) {
        m_currentXP = currentXP;
        // Picks the speed that covers the gap in m_growTime seconds; for example, 90 to 150 XP
        // over 0.8 s gives 75 XP per second.
        m_growSpeed = (m_currentXP - m_XPShown) / m_growTime;
    }
}
