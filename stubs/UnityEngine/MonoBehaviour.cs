// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, the base of the game's scripts.
// The messages (Awake, Start, Update, ...) are found by name, private ones included, and called
// by UnityEngine.StandIn.Lifecycle and Player in Unity's order. Coroutines run in Player's frames.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awakeCalled;
        internal bool m_enabledState;
        internal bool m_started;
        internal bool m_startQueued;
        internal Action m_update;
        internal Action m_lateUpdate;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutineNamed(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMessage(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
                return null;
            }
            object routine = m.GetParameters().Length == 0 ? m.Invoke(this, null) : m.Invoke(this, new object[] { value });
            return StartCoroutineNamed(routine as IEnumerator, methodName);
        }

        Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            Player.StartCoroutine(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_owner == this)
                routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Player.StopCoroutines(this, c => c.m_routine == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Player.StopCoroutines(this, c => c.m_methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Player.StopCoroutines(this, c => true);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
