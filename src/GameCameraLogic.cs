using UnityEngine;

/// <summary>
/// The game scene's camera, for turning screen points into board positions.
/// </summary>
public class GameCameraLogic : MonoBehaviour
{
    public static GameCameraLogic m_Singleton;

    private Camera m_camera;

    void Awake()
    {
        m_Singleton = this;
        m_camera = GetComponent<Camera>();
    }

    void OnDestroy()
    {
        m_Singleton = null;
    }

    public Camera GetCamera()
    {
        return m_camera;
    }
}
