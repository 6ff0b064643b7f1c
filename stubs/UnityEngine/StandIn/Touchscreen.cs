// Stand-in for the Unity engine: the host's side of Input. Touch and key events are queued and
// applied one per finger per frame, so a press and its release fall in different frames.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Press, Move, Release and PressKey only queue events. BeginFrame makes last frame's Began and
    /// Moved touches Stationary, applies at most one queued event per finger and one key, and
    /// copies the first touch's position to the mouse. EndFrame clears held keys, drops Ended or
    /// Canceled touches, and forgets fingers with nothing queued or live. A release reuses the last
    /// queued position, or else the live one. Busy stays true until every queue and touch is gone.
    /// </summary>
    public static class Touchscreen
    {
        internal static readonly List<Touch> s_touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static Vector3 s_mousePosition;
        static readonly Dictionary<int, Queue<KeyValuePair<TouchPhase, Vector2>>> s_queued = new Dictionary<int, Queue<KeyValuePair<TouchPhase, Vector2>>>();
        static readonly Queue<KeyCode> s_keyQueue = new Queue<KeyCode>();
        static int s_nextFinger;

        /// <summary>Puts a finger down at a screen position; returns its id.</summary>
        public static int Press(Vector2 screenPos)
        {
            int id = s_nextFinger++;
            Enqueue(id, TouchPhase.Began, screenPos);
            return id;
        }

        public static void Move(int finger, Vector2 screenPos)
        {
            Enqueue(finger, TouchPhase.Moved, screenPos);
        }

        public static void Release(int finger)
        {
            Queue<KeyValuePair<TouchPhase, Vector2>> q;
            Vector2 last = s_queued.TryGetValue(finger, out q) && q.Count > 0 ? LastOf(q) : PositionOf(finger);
            Enqueue(finger, TouchPhase.Ended, last);
        }

        public static void PressKey(KeyCode key)
        {
            s_keyQueue.Enqueue(key);
        }

        /// <summary>True while queued events wait for frames to apply them.</summary>
        public static bool Busy
        {
            get
            {
                foreach (var q in s_queued.Values)
                    if (q.Count > 0)
                        return true;
                return s_keyQueue.Count > 0 || s_touches.Count > 0;
            }
        }

        static Vector2 LastOf(Queue<KeyValuePair<TouchPhase, Vector2>> q)
        {
            Vector2 v = Vector2.zero;
            foreach (var e in q)
                v = e.Value;
            return v;
        }

        static Vector2 PositionOf(int finger)
        {
            foreach (Touch t in s_touches)
                if (t.fingerId == finger)
                    return t.position;
            return Vector2.zero;
        }

        static void Enqueue(int finger, TouchPhase phase, Vector2 pos)
        {
            Queue<KeyValuePair<TouchPhase, Vector2>> q;
            if (!s_queued.TryGetValue(finger, out q))
                s_queued[finger] = q = new Queue<KeyValuePair<TouchPhase, Vector2>>();
            q.Enqueue(new KeyValuePair<TouchPhase, Vector2>(phase, pos));
        }

        public static KeyCode KeyByName(string name)
        {
            KeyCode k;
            if (Enum.TryParse(name.Replace(" ", ""), true, out k))
                return k;
            if (name == "`")
                return KeyCode.BackQuote;
            return KeyCode.None;
        }

        internal static void BeginFrame()
        {
            if (s_keyQueue.Count > 0)
                s_keysDown.Add(s_keyQueue.Dequeue());
            for (int i = 0; i < s_touches.Count; ++i)
            {
                Touch t = s_touches[i];
                if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved)
                {
                    t.phase = TouchPhase.Stationary;
                    t.deltaPosition = Vector2.zero;
                    s_touches[i] = t;
                }
            }
            foreach (var entry in s_queued)
            {
                if (entry.Value.Count == 0)
                    continue;
                var e = entry.Value.Dequeue();
                int idx = s_touches.FindIndex(t => t.fingerId == entry.Key);
                if (e.Key == TouchPhase.Began)
                {
                    Touch t = new Touch();
                    t.fingerId = entry.Key;
                    t.position = e.Value;
                    t.phase = TouchPhase.Began;
                    t.tapCount = 1;
                    s_touches.Add(t);
                }
                else if (idx >= 0)
                {
                    Touch t = s_touches[idx];
                    t.deltaPosition = e.Value - t.position;
                    t.position = e.Value;
                    t.phase = e.Key;
                    s_touches[idx] = t;
                }
            }
            if (s_touches.Count > 0)
                s_mousePosition = s_touches[0].position;
        }

        internal static void EndFrame()
        {
            s_keysDown.Clear();
            s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            List<int> empty = new List<int>();
            foreach (var entry in s_queued)
                if (entry.Value.Count == 0 && s_touches.FindIndex(t => t.fingerId == entry.Key) < 0)
                    empty.Add(entry.Key);
            foreach (int id in empty)
                s_queued.Remove(id);
        }

        internal static void Clear()
        {
            s_touches.Clear();
            s_keysDown.Clear();
            s_queued.Clear();
            s_keyQueue.Clear();
        }
    }
}
