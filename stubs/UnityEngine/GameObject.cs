// Stand-in for the Unity engine: UnityEngine.GameObject, a named holder of components in the
// transform hierarchy. Every GameObject carries a RectTransform as its transform.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        // A prefab asset from Resources: outside the scene, never awakened or updated.
        internal bool m_isAsset;
        // Created as part of a scene or clone whose Awake pass has not reached it yet.
        internal bool m_pending;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool pending)
        {
            this.name = name;
            m_pending = pending;
            // Unity gives a new GameObject a plain Transform and uses a RectTransform only for UI
            // objects, while this stub gives every GameObject a RectTransform.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Player.AddRoot(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf)
                        return false;
                return !m_destroyed;
            }
        }

        // Live: in the scene and past its creation pass, so life-cycle messages reach it.
        internal bool IsLive
        {
            get { return !m_isAsset && !m_pending && !m_destroyed; }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive && IsLive)
            {
                if (isActive)
                    Lifecycle.Activate(this);
                else
                    Lifecycle.Deactivate(this);
            }
        }

        /// <summary>
        /// The setter accepts any string in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = Lifecycle.CreateComponent(componentType);
            AttachComponent(c);
            if (IsLive && activeInHierarchy)
                Lifecycle.ActivateComponent(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
            {
                // This stub adds only the first type named by RequireComponent (m_Type0), while
                // Unity also adds the second and third.
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                    AttachComponent(Lifecycle.CreateComponent(req.m_Type0));
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in Lifecycle.ComponentsInChildren(this, type, includeInactive))
                return c;
            return null;
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            object c = GetComponentInChildren(typeof(T), includeInactive);
            return c == null ? default(T) : (T)c;
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return new List<Component>(Lifecycle.ComponentsInChildren(this, type, includeInactive)).ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Component c in Lifecycle.ComponentsInChildren(this, typeof(T), includeInactive))
                list.Add((T)(object)c);
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T)
                    list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy)
                    continue;
                Component c = t.m_gameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            object c = GetComponentInParent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        /// <summary>Finds an active GameObject by name, or by a path from a root ("A/B/C").</summary>
        public static GameObject Find(string name)
        {
            Transform t = Player.FindPath(name, false);
            return t == null ? null : t.gameObject;
        }
    }
}
