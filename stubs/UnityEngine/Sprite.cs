// Stand-in for the Unity engine: UnityEngine.Sprite. A blank sprite is 100x100 pixels at 100
// pixels per unit, so its bounds are one unit square.
namespace UnityEngine
{
    public class Sprite : Object
    {
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        [SerializeField] float m_PixelsPerUnit = 100f;
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] Texture2D m_Texture;

        public Sprite() { }

        public Rect rect { get { return m_Rect; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        public Texture2D texture { get { return m_Texture; } }

        public Bounds bounds
        {
            get
            {
                float ppu = m_PixelsPerUnit != 0f ? m_PixelsPerUnit : 100f;
                Vector3 size = new Vector3(m_Rect.width / ppu, m_Rect.height / ppu, 0f);
                Vector3 center = new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }

        // pivot is relative to the rect (0..1), as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = pivot;
            s.m_PixelsPerUnit = pixelsPerUnit;
            if (texture != null)
                s.name = texture.name;
            return s;
        }
    }
}
