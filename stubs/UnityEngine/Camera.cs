// Stand-in for the Unity engine: UnityEngine.Camera, an orthographic camera over the fixed
// screen. Nothing is drawn; it converts between world and screen positions.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField]
        float m_orthographicSize = 5f;

        /// <summary>
        /// Unity returns null when no enabled camera is tagged "MainCamera"; this stub falls back
        /// to the first enabled camera it finds.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in Player.FindAll(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (!c.enabled)
                        continue;
                    if (c.gameObject.tag == "MainCamera")
                        return c;
                    first = first ?? c;
                }
                return first;
            }
        }

        public float orthographicSize
        {
            get { return m_orthographicSize; }
            set { m_orthographicSize = value; }
        }

        /// <summary>
        /// Always orthographic: the setter ignores its value, while Unity switches to perspective
        /// on false.
        /// </summary>
        public bool orthographic
        {
            get { return true; }
            set { }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        float PixelsPerUnit
        {
            get { return pixelHeight / (2f * m_orthographicSize); }
        }

        /// <summary>
        /// The conversions ignore the camera's rotation, which Unity applies.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(pixelWidth / 2f + (position.x - c.x) * PixelsPerUnit, pixelHeight / 2f + (position.y - c.y) * PixelsPerUnit, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) / PixelsPerUnit, c.y + (position.y - pixelHeight / 2f) / PixelsPerUnit, c.z + position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f));
            return new Ray(p, Vector3.forward);
        }
    }
}
