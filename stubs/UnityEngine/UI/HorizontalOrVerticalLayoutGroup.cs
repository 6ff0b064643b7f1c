// Stand-in for the Unity engine: UnityEngine.UI.HorizontalOrVerticalLayoutGroup. Keeps its spacing.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }
}
