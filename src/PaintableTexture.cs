using UnityEngine;

/// <summary>
/// A surface painted by swiping over it. Its area (the sprite's bounds scaled as the object is,
/// or a one-unit square without a sprite) is a grid of cells; a cell is painted once the brush
/// covers its centre. It takes paint only while enabled: its floor enables it when the painting
/// phase starts.
/// </summary>
public class PaintableTexture : MonoBehaviour
{
    public int m_cellsAcross = 20;
    public int m_cellsUp = 10;
    /// <summary>
    /// Brush radius as a part of the area's height.
    /// </summary>
    public float m_brushRadius = 0.25f;

    private bool[] m_painted;
    private int m_numPainted;
    private float m_filledAmountOnLastFingerUp;
    private bool m_blocksCamera;

    /// <summary>
    /// Part of the cells painted, 0 to 1.
    /// </summary>
    public float FilledAmount
    {
        get { return (float)m_numPainted / m_painted.Length; }
    }

    /// <summary>
    /// FilledAmount as it was when a finger last lifted.
    /// </summary>
    public float FilledAmountOnLastFingerUp
    {
        get { return m_filledAmountOnLastFingerUp; }
    }

    void Awake()
    {
        m_painted = new bool[m_cellsAcross * m_cellsUp];
    }

    void Update()
    {
        // The camera is freed once the finger is gone, so the slider does not take the lift as
        // the end of a drag of its own.
        if (m_blocksCamera && Input.touchCount == 0)
        {
            TowerSlider.Singleton.UnBlockCameraMovment();
            m_blocksCamera = false;
        }
        Camera cam = Camera.main;
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            Vector3 to = cam.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0f));
            Vector2 fromScreen = touch.position - touch.deltaPosition;
            Vector3 from = cam.ScreenToWorldPoint(new Vector3(fromScreen.x, fromScreen.y, 0f));
            // A finger that lands on the wall paints it instead of moving the camera.
            if (touch.phase == TouchPhase.Began && !TowerSlider.Singleton.InputBlocked && IClickableObject.ContainsWorldPoint(this, to))
            {
                TowerSlider.Singleton.BlockCameraMovment();
                m_blocksCamera = true;
            }
            PaintStroke(from, to);

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                m_filledAmountOnLastFingerUp = FilledAmount;
            }
        }
    }

    /// <summary>
    /// Dabs the brush along the line, half a radius apart, so a fast swipe leaves no gaps.
    /// </summary>
    private void PaintStroke(Vector3 from, Vector3 to)
    {
        Vector3 min, size;
        GetArea(out min, out size);
        float radius = m_brushRadius * size.y;
        int steps = radius > 0f ? Mathf.CeilToInt(Vector2.Distance(from, to) / (radius * 0.5f)) : 0;
        for (int s = 0; s <= steps; ++s)
            PaintDab(Vector3.Lerp(from, to, steps == 0 ? 1f : (float)s / steps), min, size, radius);
    }

    private void PaintDab(Vector3 point, Vector3 min, Vector3 size, float radius)
    {
        for (int y = 0; y < m_cellsUp; ++y)
        {
            for (int x = 0; x < m_cellsAcross; ++x)
            {
                int idx = y * m_cellsAcross + x;
                if (m_painted[idx])
                    continue;

                float cellX = min.x + (x + 0.5f) * size.x / m_cellsAcross;
                float cellY = min.y + (y + 0.5f) * size.y / m_cellsUp;
                if ((cellX - point.x) * (cellX - point.x) + (cellY - point.y) * (cellY - point.y) <= radius * radius)
                {
                    m_painted[idx] = true;
                    ++m_numPainted;
                }
            }
        }
    }

    private void GetArea(out Vector3 min, out Vector3 size)
    {
        Vector3 center;
        IClickableObject.GetWorldArea(this, out center, out size);
        min = center - size * 0.5f;
    }
}
