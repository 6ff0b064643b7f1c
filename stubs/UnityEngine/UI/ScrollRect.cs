// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. Keeps its scroll position (0..1 on
// each axis) and velocity; moves nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] Vector2 m_NormalizedPosition;
        Vector2 m_Velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = value; } }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { m_NormalizedPosition.x = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { m_NormalizedPosition.y = value; }
        }

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public void StopMovement() { m_Velocity = Vector2.zero; }
    }
}
