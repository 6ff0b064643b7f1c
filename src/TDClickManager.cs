using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads the touches each frame and hands down, drag and up to the IClickableObject under the
/// finger; also keeps the stack of back-button listeners, the top one getting the Back key.
/// </summary>
public class TDClickManager : MonoBehaviour
{
    public interface BackListner
    {
        void OnBackClicked();
    }

    /// <summary>
    /// One finger from touch down to release. Positions are in screen pixels.
    /// </summary>
    public class CTouch
    {
        public int touch_id;
        public TouchPhase phase;
        public Vector2 position;
        /// <summary>
        /// Pixels travelled since the finger went down, summed frame by frame.
        /// </summary>
        public float total_movement;
        /// <summary>
        /// The object that got the down; the drag and up go to it alone.
        /// </summary>
        public IClickableObject last_pointer_obj;
    }

    private List<CTouch> m_touches = new List<CTouch>();
    private List<IClickableObject> m_clickables = new List<IClickableObject>();
    private List<BackListner> m_backListners = new List<BackListner>();

    /// <summary>
    /// Created from the "TDClickManager" resource prefab on first access and kept across scenes.
    /// </summary>
    private static TDClickManager m_instance = null;

    public static TDClickManager m_Singleton
    {
        get
        {
            if (m_instance == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("TDClickManager"));
                DontDestroyOnLoad(inst);
                m_instance = inst.GetComponent<TDClickManager>();
            }

            return m_instance;
        }
    }

    /// <summary>
    /// Touches still down, plus those released this frame.
    /// </summary>
    public int NumActiveTouches
    {
        get { return m_touches.Count; }
    }

    public CTouch GetTouchAtIdx(int idx)
    {
        return m_touches[idx];
    }

    public void AddClickable(IClickableObject obj)
    {
        if (!m_clickables.Contains(obj))
            m_clickables.Add(obj);
    }

    /// <summary>
    /// Does not create the manager, so objects destroyed after it do not bring it back.
    /// </summary>
    public static void RemoveClickable(IClickableObject obj)
    {
        if (m_instance != null)
            m_instance.m_clickables.Remove(obj);
    }

    public void SetBackButtonLisnerToTopIfNotOnTop(BackListner listner)
    {
        if (m_backListners.Count > 0 && m_backListners[m_backListners.Count - 1] == listner)
            return;

        m_backListners.Remove(listner);
        m_backListners.Add(listner);
    }

    public void RemoveBackButtonListnerFromTop(BackListner listner)
    {
        int idx = m_backListners.LastIndexOf(listner);
        if (idx >= 0)
            m_backListners.RemoveAt(idx);
    }

    void Update()
    {
        UpdateTouches();

        if (Input.GetKeyDown(KeyCode.Escape))
            OnBackButton();
    }

    void UpdateTouches()
    {
        // A released touch is reported for one frame, then forgotten.
        m_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);

        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            CTouch rec = m_touches.Find(t => t.touch_id == touch.fingerId);

            if (rec == null)
            {
                if (touch.phase != TouchPhase.Began)
                    continue;

                rec = new CTouch();
                rec.touch_id = touch.fingerId;
                rec.position = touch.position;
                rec.phase = TouchPhase.Began;
                m_touches.Add(rec);
                rec.last_pointer_obj = DispatchDown(rec);
                continue;
            }

            rec.total_movement += (touch.position - rec.position).magnitude;
            rec.position = touch.position;
            rec.phase = touch.phase;

            if (rec.last_pointer_obj == null)
                continue;

            if (touch.phase == TouchPhase.Moved)
                rec.last_pointer_obj.HandleMouseDrag(rec);
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                rec.last_pointer_obj.HandleMouseUp(rec);
        }
    }

    /// <summary>
    /// The objects under the finger get the down nearest to the camera first, until one eats it
    /// (returns true). The one that ate it, else the nearest, keeps the touch.
    /// </summary>
    IClickableObject DispatchDown(CTouch touch)
    {
        Camera cam = Camera.main;
        if (cam == null)
            return null;

        Vector3 worldPos = cam.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0f));
        List<IClickableObject> hits = new List<IClickableObject>();
        m_clickables.RemoveAll(c => c == null);
        foreach (IClickableObject obj in m_clickables)
        {
            if (obj.isActiveAndEnabled && obj.IsClickable && obj.ContainsWorldPoint(worldPos))
                hits.Add(obj);
        }
        hits.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));

        foreach (IClickableObject obj in hits)
        {
            if (obj.HandleMouseDown(touch))
                return obj;
        }

        return hits.Count > 0 ? hits[0] : null;
    }

    void OnBackButton()
    {
        // Listeners whose objects were destroyed are dropped from the top first.
        while (m_backListners.Count > 0 && m_backListners[m_backListners.Count - 1] is Object && (Object)m_backListners[m_backListners.Count - 1] == null)
            m_backListners.RemoveAt(m_backListners.Count - 1);

        if (m_backListners.Count > 0)
            m_backListners[m_backListners.Count - 1].OnBackClicked();
    }
}
