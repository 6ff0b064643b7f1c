// Stand-in for the Unity engine: UnityEngine.SpriteRenderer. Keeps its sprite and colour.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
