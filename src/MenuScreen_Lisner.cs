/// <summary>
/// The logic of a menu screen: told when MenuScreensManager makes its screen the shown one and when
/// another screen takes its place.
/// </summary>
public interface MenuScreen_Lisner
{
    void OnScreenShow();

    void OnScreenHide();
}
