// Stand-in for the Unity engine: the life cycle of components (Awake, OnEnable, Start queueing,
// OnDisable, OnDestroy) in Unity's order, and destruction of objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Lifecycle
    {
        const BindingFlags c_flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();

        /// <summary>The most derived method of that name (any access) with the given parameter count, as Unity's by-name dispatch finds it.</summary>
        public static MethodInfo FindMessage(Type type, string name, int paramCount = -1)
        {
            string key = type.FullName + "::" + name + "/" + paramCount;
            MethodInfo found;
            if (s_messages.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(c_flags))
                {
                    if (m.Name == name && (paramCount < 0 || m.GetParameters().Length == paramCount) && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            s_messages[key] = found;
            return found;
        }

        internal static object SendMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, 0);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        static Action MakeAction(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, 0);
            if (m == null || m.ReturnType != typeof(void))
                return null;
            return (Action)m.CreateDelegate(typeof(Action), mb);
        }

        internal static Component CreateComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform))
                throw new ArgumentException("A GameObject has exactly one Transform");
            return (Component)Activator.CreateInstance(type, true);
        }

        /// <summary>Awake (once), then OnEnable, then queues Start: for a component of a live, active object.</summary>
        internal static void ActivateComponent(Component c)
        {
            Animator animator = c as Animator;
            if (animator != null)
                animator.OnActivated();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_destroyed)
                return;
            if (!mb.m_awakeCalled)
            {
                mb.m_awakeCalled = true;
                // Only Update and LateUpdate are bound to delegates here, so in this stub
                // FixedUpdate is never looked up or called, whereas Unity calls it on its fixed
                // time step.
                mb.m_update = MakeAction(mb, "Update");
                mb.m_lateUpdate = MakeAction(mb, "LateUpdate");
                Player.RegisterBehaviour(mb);
                SendMessage(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_enabledState && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_enabledState = true;
                SendMessage(mb, "OnEnable");
                QueueStart(mb);
            }
        }

        static void QueueStart(MonoBehaviour mb)
        {
            if (!mb.m_started && !mb.m_startQueued)
            {
                mb.m_startQueued = true;
                Player.QueueStart(mb);
            }
        }

        /// <summary>Called when an object (or its parent) becomes active, or a new one is created active.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.IsLive || !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_components.ToArray())
                if (go.activeInHierarchy)
                    ActivateComponent(c);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf)
                    Activate(child.m_gameObject);
        }

        /// <summary>The Awake pass of newly built objects (a scene, a clone): each is marked live as the walk reaches it.</summary>
        internal static void ActivateNew(GameObject go)
        {
            go.m_pending = false;
            if (!go.m_destroyed && !go.m_isAsset && go.activeInHierarchy)
            {
                foreach (Component c in go.m_components.ToArray())
                    if (go.activeInHierarchy)
                        ActivateComponent(c);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
                ActivateNew(child.m_gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null)
                    continue;
                Player.StopCoroutines(mb, co => true);
                if (mb.m_enabledState)
                {
                    mb.m_enabledState = false;
                    SendMessage(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf)
                    Deactivate(child.m_gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_gameObject == null || !mb.m_gameObject.IsLive || !mb.m_gameObject.activeInHierarchy)
                return;
            if (mb.m_Enabled)
                ActivateComponent(mb);
            else if (mb.m_enabledState)
            {
                mb.m_enabledState = false;
                SendMessage(mb, "OnDisable");
            }
        }

        internal static void SetAsset(GameObject go, bool isAsset)
        {
            go.m_isAsset = isAsset;
            foreach (Transform child in go.m_transform.m_children)
                SetAsset(child.m_gameObject, isAsset);
        }

        internal static IEnumerable<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                yield break;
            foreach (Component c in go.m_components.ToArray())
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    yield return c;
            foreach (Transform child in go.m_transform.m_children.ToArray())
                foreach (Component c in ComponentsInChildren(child.m_gameObject, type, includeInactive))
                    yield return c;
        }

        /// <summary>Destroys now: OnDisable and OnDestroy for what was awakened, children first, then detaches.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy && go.IsLive)
                    Deactivate(go);
                DestroyHierarchy(go);
                Transform t = go.m_transform;
                if (t.m_parent != null)
                    t.m_parent.m_children.Remove(t);
                else
                    Player.RemoveRoot(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the Transform of a GameObject is not allowed; destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c, true);
                c.m_gameObject.m_components.Remove(c);
                return;
            }
            obj.m_destroyed = true;
        }

        static void DestroyHierarchy(GameObject go)
        {
            foreach (Transform child in go.m_transform.m_children.ToArray())
                DestroyHierarchy(child.m_gameObject);
            foreach (Component c in go.m_components.ToArray())
                DestroyComponent(c, false);
            go.m_destroyed = true;
        }

        static void DestroyComponent(Component c, bool disable)
        {
            if (c.m_destroyed)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Player.StopCoroutines(mb, co => true);
                if (disable && mb.m_enabledState)
                {
                    mb.m_enabledState = false;
                    SendMessage(mb, "OnDisable");
                }
                if (mb.m_awakeCalled)
                    SendMessage(mb, "OnDestroy");
            }
            c.m_destroyed = true;
        }
    }
}
