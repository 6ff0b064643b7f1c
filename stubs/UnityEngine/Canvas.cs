// Stand-in for the Unity engine: UnityEngine.Canvas. Keeps its values; draws nothing.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] Camera m_Camera;
        [SerializeField] int m_SortingOrder;

        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }
}
