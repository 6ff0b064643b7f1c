/*
 * Shifts this object against the reference object's movement since Awake to give a parallax
 * effect, and rescales it with the camera's size relative to its base size.
 */
using UnityEngine;

public class ParalaxForBackground : MonoBehaviour
{
    public GameObject m_refObject;
    public float m_paralaxFactor = 0.1f;
    public float m_horizontalParalaxFactor = 0.01f;

    private Vector3 m_startRefObjLocalaPos = Vector3.zero;
    private Vector3 m_myStartLocalPos = Vector3.zero;
    private float m_startingCameraSize;
    [SerializeField]
    private float scalefactor;

    private void Awake()
    {
        m_myStartLocalPos = transform.localPosition;
        m_startRefObjLocalaPos = m_refObject.transform.localPosition;
    }

    private void Start()
    {
        m_startingCameraSize = TowerSlider.Singleton.GetCameraBaseSize;
    }

    private void LateUpdate()
    {
        // Displacement of the reference object from its start. X uses the horizontal factor and y
        // and z use the vertical one, so a move of 10 up with factor 0.1 shifts this object 1
        // down.
        Vector3 newPos = m_refObject.transform.localPosition - m_startRefObjLocalaPos;
        transform.localPosition = m_myStartLocalPos - new Vector3(m_horizontalParalaxFactor * newPos.x,
            m_paralaxFactor * newPos.y, m_paralaxFactor * newPos.z);

        // A camera size of 10 against a base of 5 gives 2, which is then multiplied by the
        // serialized scalefactor.
        float camSizeFactor = TowerSlider.Singleton.GetCameraSize() / m_startingCameraSize;
        camSizeFactor *= scalefactor; // only for background
        transform.localScale = new Vector3(camSizeFactor, camSizeFactor, camSizeFactor);
    }
}
