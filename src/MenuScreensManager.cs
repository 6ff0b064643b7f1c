using UnityEngine;

/// <summary>
/// Switches the menu scene's screens, its MenuScreen children: one is shown at a time, the map's
/// (Empty) when the scene starts.
/// </summary>
public class MenuScreensManager : MonoBehaviour
{
    private MenuScreen[] m_screens;
    private MenuScreen.EScreenTpe m_currScreen = MenuScreen.EScreenTpe.Empty;

    public static MenuScreensManager Singleton { get; private set; }

    private void Awake()
    {
        Singleton = this;
        m_screens = GetComponentsInChildren<MenuScreen>(true);
    }

    private void OnDestroy()
    {
        Singleton = null;
    }

    public void ShowScreen(MenuScreen.EScreenTpe screen)
    {
        ShowScreen(screen, HidablePanel.AnimMode.None);
    }

    /// <summary>
    /// The shown screen hears it is hidden before the new one hears it is shown, so the new one's
    /// back button handling ends up on top. No screen animates (HidablePanel has only None).
    /// </summary>
    public void ShowScreen(MenuScreen.EScreenTpe screen, HidablePanel.AnimMode mode)
    {
        if (screen == m_currScreen)
        {
            return;
        }

        MenuScreen.EScreenTpe prevScreen = m_currScreen;
        m_currScreen = screen;

        for (int i = 0; i < m_screens.Length; ++i)
        {
            if (m_screens[i].m_screenTpe == prevScreen)
            {
                m_screens[i].Hide();
            }
        }

        for (int i = 0; i < m_screens.Length; ++i)
        {
            if (m_screens[i].m_screenTpe == screen)
            {
                m_screens[i].Show();
            }
        }
    }
}
