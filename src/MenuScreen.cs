using UnityEngine;

/// <summary>
/// One screen of the menu scene, of one type, shown and hidden by MenuScreensManager. The screen's
/// logic hears both through its listener and shows or hides its own windows; the screen's object
/// stays active, so a window the logic reopens later is still seen.
/// </summary>
public class MenuScreen : MonoBehaviour
{
    public enum EScreenTpe
    {
        /// <summary>
        /// No screen over the free-play map: the map's own screen is the shown one.
        /// </summary>
        Empty,
        ContestsScreen
    }

    public EScreenTpe m_screenTpe = EScreenTpe.Empty;

    private MenuScreen_Lisner m_listner;

    public void SetListner(MenuScreen_Lisner listner)
    {
        m_listner = listner;
    }

    public void Show()
    {
        if (m_listner != null)
        {
            m_listner.OnScreenShow();
        }
    }

    public void Hide()
    {
        if (m_listner != null)
        {
            m_listner.OnScreenHide();
        }
    }
}
