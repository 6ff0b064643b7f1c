using UnityEngine;

/// <summary>
/// Base of the objects that TDClickManager sends touches to. Its area is its sprite's bounds
/// scaled as the object is, or a one-unit square when it shows no sprite.
/// </summary>
public abstract class IClickableObject : MonoBehaviour
{
    /// <summary>
    /// What the base handlers return: true stops the down from reaching objects behind this one.
    /// </summary>
    [SerializeField]
    protected bool m_EatMouseEvents = true;

    private bool m_clickable = true;

    public bool IsClickable
    {
        get { return m_clickable; }
    }

    public virtual void Awake()
    {
        TDClickManager.m_Singleton.AddClickable(this);
    }

    public virtual void Start()
    {
    }

    public virtual void OnDestroy()
    {
        TDClickManager.RemoveClickable(this);
    }

    public void SetClickable(bool clickable)
    {
        m_clickable = clickable;
    }

    public virtual bool HandleMouseDown(TDClickManager.CTouch touch_info)
    {
        return m_EatMouseEvents;
    }

    public virtual bool HandleMouseDrag(TDClickManager.CTouch touch_info)
    {
        return m_EatMouseEvents;
    }

    public virtual bool HandleMouseUp(TDClickManager.CTouch touch_info)
    {
        return m_EatMouseEvents;
    }

    /// <summary>
    /// An object's area in the world: its sprite's bounds times its scale, or a 1x1 square around
    /// its position when it has no sprite.
    /// </summary>
    public static void GetWorldArea(Component c, out Vector3 center, out Vector3 size)
    {
        center = c.transform.position;
        size = Vector3.one;
        SpriteRenderer sprite = c.GetComponentInChildren<SpriteRenderer>();
        if (sprite != null && sprite.sprite != null)
        {
            Vector3 scale = c.transform.lossyScale;
            Bounds bounds = sprite.sprite.bounds;
            center += Vector3.Scale(bounds.center, scale);
            size = Vector3.Scale(bounds.size, scale);
        }
    }

    public bool ContainsWorldPoint(Vector3 worldPos)
    {
        return ContainsWorldPoint(this, worldPos);
    }

    public static bool ContainsWorldPoint(Component c, Vector3 worldPos)
    {
        Vector3 center, size;
        GetWorldArea(c, out center, out size);
        return Mathf.Abs(worldPos.x - center.x) <= Mathf.Abs(size.x) * 0.5f && Mathf.Abs(worldPos.y - center.y) <= Mathf.Abs(size.y) * 0.5f;
    }
}
