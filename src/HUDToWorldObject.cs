using UnityEngine;

/// <summary>
/// A HUD element that stays over a world object: each frame it moves to the HUD point over
/// m_DisplayForObject, keeping its own z.
/// </summary>
public class HUDToWorldObject : MonoBehaviour
{
    public Transform m_DisplayForObject;

    void LateUpdate()
    {
        transform.position = HUDCameraLogic.MainWorldPosToHUDWorldPos(m_DisplayForObject.position, transform.position.z);
    }
}
