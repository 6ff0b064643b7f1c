using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The outline offset swings between +m_distance and -m_distance along a diagonal at m_speed
/// radians per second.
/// </summary>
[RequireComponent(typeof(Outline))]
public class OutlinePulseAnim : MonoBehaviour
{

    //Members.
    private Outline m_outline;
    [SerializeField]
    private float m_distance = 2;
    [SerializeField]
    private float m_speed = 5;

    //Methods.
    // Use this for initialization
    void Awake()
    {
        m_outline = GetComponent<Outline>();
    }

    // Update is called once per frame
    void Update()
    {
        float val = Time.time * m_speed;
        // The y offset is the negated x offset, so the outline moves between the top-left and
        // bottom-right; with distance 2 and sin 0.5 the offset is (1, -1).
        m_outline.effectDistance = new Vector2(Mathf.Sin(val) * m_distance, Mathf.Sin(val) * -1 * m_distance);
    }
}
