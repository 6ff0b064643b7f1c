using UnityEngine;

/// <summary>
/// The camera that draws the HUD. Converts points of the main camera's world to the same screen
/// point in the HUD's world.
/// </summary>
public class HUDCameraLogic : MonoBehaviour
{
    private static Camera m_hudCamera = null;

    void Awake()
    {
        m_hudCamera = GetComponent<Camera>();
    }

    /// <summary>
    /// Without a HUD camera the main camera draws the HUD too, and only z changes.
    /// </summary>
    public static Vector3 MainWorldPosToHUDWorldPos(Vector3 mainWorldPos, float z)
    {
        Camera hudCamera = m_hudCamera != null ? m_hudCamera : Camera.main;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(mainWorldPos);
        Vector3 hudPos = hudCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
        hudPos.z = z;
        return hudPos;
    }
}
