// Stand-in for the Unity engine: UnityEngine.UI.LayoutGroup. Keeps its padding; lays nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding ?? (m_Padding = new RectOffset()); }
            set { m_Padding = value ?? new RectOffset(); }
        }

        public virtual void CalculateLayoutInputHorizontal() { }
    }
}
