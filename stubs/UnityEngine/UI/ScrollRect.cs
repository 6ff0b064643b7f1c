// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. Keeps its scroll position (0..1 on
// each axis) and velocity; moves nothing. As Unity, onValueChanged is raised after the frame's
// updates when the position or the content's size changed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] Vector2 m_NormalizedPosition;
        Vector2 m_Velocity;
        Vector2 m_PrevPosition;
        Vector2 m_PrevContentSize;

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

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

        void LateUpdate()
        {
            Vector2 size = m_Content == null ? Vector2.zero : m_Content.sizeDelta;
            if (m_NormalizedPosition == m_PrevPosition && size == m_PrevContentSize)
                return;
            m_PrevPosition = m_NormalizedPosition;
            m_PrevContentSize = size;
            onValueChanged.Invoke(m_NormalizedPosition);
        }
    }
}
