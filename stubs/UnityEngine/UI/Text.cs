// Stand-in for the Unity engine: UnityEngine.UI.Text. Keeps its text and settings.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

        // null is kept as "", as in Unity.
        public virtual string text { get { return m_Text ?? ""; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
    }
}
