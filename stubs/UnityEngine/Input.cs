// Stand-in for the Unity engine: UnityEngine.Input. There is no device: the host (the start's
// typed commands, or a test) feeds touches and keys through UnityEngine.StandIn.Touchscreen.
// The mouse mirrors the first touch, as Unity simulates it on a phone.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        public static int touchCount
        {
            get { return Touchscreen.s_touches.Count; }
        }

        public static Touch[] touches
        {
            get { return Touchscreen.s_touches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return Touchscreen.s_touches[index];
        }

        public static Vector3 mousePosition
        {
            get { return Touchscreen.s_mousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && Touchscreen.s_touches.Count > 0 && Touchscreen.s_touches[0].phase != TouchPhase.Ended;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Touchscreen.s_touches.Count > 0 && Touchscreen.s_touches[0].phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Touchscreen.s_touches.Count > 0 && Touchscreen.s_touches[0].phase == TouchPhase.Ended;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Touchscreen.s_keysDown.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return Touchscreen.s_keysDown.Contains(Touchscreen.KeyByName(name));
        }

        /// <summary>
        /// Reads the same set as GetKeyDown, so the two always agree here; in Unity, GetKey stays
        /// true on every frame a key is held, while GetKeyDown is true only on the frame it goes
        /// down.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return Touchscreen.s_keysDown.Contains(key);
        }
    }
}
