// Stand-in for the Unity engine: Instantiate. A GameObject is cloned with its whole hierarchy;
// each component is copied field by field (serialized fields only, as Unity does: public or
// [SerializeField]), arrays, lists and [Serializable] classes are copied, and references that
// point inside the cloned hierarchy are remapped to the copies. The clone is then awakened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    public static class Cloner
    {
        const BindingFlags c_fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> s_serialized = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? comp.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, map, false);
            clone.name = source.name + "(Clone)";
            if (source.m_transform.m_parent != null && (parent == null || worldSpace))
            {
                clone.m_transform.m_localPosition = source.m_transform.position;
                clone.m_transform.m_localRotation = source.m_transform.rotation;
                clone.m_transform.m_localScale = source.m_transform.lossyScale;
            }
            if (parent != null)
                clone.m_transform.SetParent(parent, worldSpace);
            if (pos.HasValue)
                clone.m_transform.position = pos.Value;
            if (rot.HasValue)
                clone.m_transform.rotation = rot.Value;
            Lifecycle.ActivateNew(clone);
            return go != null ? (Object)clone : map[comp];
        }

        /// <summary>Copies a hierarchy without awakening it: the new objects stay pending (or assets).</summary>
        internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, bool asAsset)
        {
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneObjects(source, map, pairs, asAsset);
            foreach (KeyValuePair<Component, Component> p in pairs)
                CopyFields(p.Key, p.Value, map);
            return clone;
        }

        static GameObject CloneObjects(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, bool asAsset)
        {
            GameObject dst = new GameObject(src.name, true);
            if (asAsset)
            {
                Player.RemoveRoot(dst);
                dst.m_isAsset = true;
            }
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            Transform st = src.m_transform, dt = dst.m_transform;
            dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            ((RectTransform)dt).m_sizeDelta = ((RectTransform)st).m_sizeDelta;
            map[st] = dt;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component nc = Lifecycle.CreateComponent(c.GetType());
                nc.m_gameObject = dst;
                dst.m_components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_children)
            {
                if (child.gameObject.m_destroyed)
                    continue;
                GameObject cc = CloneObjects(child.gameObject, map, pairs, asAsset);
                Player.RemoveRoot(cc);
                cc.m_transform.m_parent = dt;
                dt.m_children.Add(cc.m_transform);
            }
            return dst;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            return copy;
        }

        /// <summary>The fields Unity serializes on a type: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.</summary>
        public static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (s_serialized.TryGetValue(type, out list))
                return list;
            list = new List<FieldInfo>();
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(c_fields))
                    if (IsSerialized(f))
                        list.Add(f);
            s_serialized[type] = list;
            return list;
        }

        static bool IsSerialized(FieldInfo f)
        {
            // Backing fields of auto-properties, whose names hold "<", are left out even when
            // marked [field: SerializeField], which Unity does serialize.
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || f.Name.Contains("<"))
                return false;
            if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null)
                return false;
            return IsSerializableType(f.FieldType);
        }

        public static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            // A list is judged by its element type alone, so List<List<int>> or List<int[]> counts
            // as serialized and gets copied, though Unity serializes no nested collection.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object) || t.IsGenericTypeDefinition)
                return false;
            if (t.IsValueType)
                return t.IsSerializable || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"));
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t))
                return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
                return false;
            return t.IsSerializable || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"));
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
                return null;
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : v;
            }
            // The copy takes the value's runtime type, so a derived instance held in a base-typed
            // field is copied as the derived class with all its fields; Unity, serializing by the
            // field's declared type, would keep only the base part.
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return v;
            if (depth > 10)
                return null;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; ++i)
                    na.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v;
                IList nl = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object e in l)
                    nl.Add(CopyValue(e, et, map, depth + 1));
                return nl;
            }
            if (!IsSerializableType(t))
                return v;
            object copy = t.IsValueType ? v : NewInstance(t);
            foreach (FieldInfo f in SerializedFields(t))
                f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
            return copy;
        }

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
