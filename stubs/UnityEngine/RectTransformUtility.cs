// Stand-in for the Unity engine: UnityEngine.RectTransformUtility. There are no pixels to snap to.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas)
        {
            return point;
        }
    }
}
