// Stand-in for the Unity engine: UnityEngine.UI.Selectable, the base of interactive UI controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Image m_Image;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // The control's target image. When none is set it is the Image on the same GameObject,
        // which is what Unity's editor assigns to a new control.
        public Image image
        {
            get
            {
                if (m_Image == null && gameObject != null)
                    m_Image = GetComponent<Image>();
                return m_Image;
            }
            set { m_Image = value; }
        }
    }
}
