// Stand-in for the Unity engine: the reader of the plain data form in src/Resources, which takes
// the place of Unity's scenes, prefabs and assets.
//
// A scene:   { "objects": [ OBJECT, ... ] }
// A prefab:  OBJECT
// An asset:  { "class": "FloorData", FIELD: VALUE, ... }           (a ScriptableObject)
// OBJECT:    { "name": "N", "active": false, "tag": "T", "pos": [x,y,z], "rot": [x,y,z], "scale": [x,y,z],
//              "size": [w,h], "components": [ COMPONENT, ... ], "children": [ OBJECT, ... ] }
//            or { "prefab": "Resources/path", "name": ..., "active": ..., "pos": ... }: a copy of a prefab
// COMPONENT: { "class": "UIManager", FIELD: VALUE, ... }   (a field, or a settable property such as "text")
// VALUE:     numbers, strings, booleans, enums by name, arrays, objects for [Serializable] classes,
//            [x,y(,z)] vectors, [r,g,b(,a)] or "#RRGGBB" colours, [[time,value(,in,out)],...] curves,
//            {"ref": "Path/In/This/Scene/Or/Prefab"} or {"res": "Resources/path"} for objects,
//            a string for a sprite, texture, audio clip or font (a blank one of that name) or for
//            another object (a Resources path), null for none,
//            [{"target": "Path", "method": "Name", "arg": value}] for a UnityEvent such as onClick
//            (the target may be an asset too, {"res": "Resources/path"}, as Unity lets a button call a prefab).
// A serialized object field that the data leaves out is filled with a blank placeholder: a child
// object named after the field carrying a component of the field's type. For the game's own
// types (and Camera) an existing object of exactly that type is reused instead, so singletons
// stay single. Sprites, clips and other assets left out get a blank asset of the field's name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine.StandIn
{
    public static class DataLoader
    {
        const int c_maxPlaceholderDepth = 6;
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        class Build
        {
            public string File;
            public bool IsAsset;
            public bool IsScene;
            public readonly List<GameObject> Roots = new List<GameObject>();
            public readonly List<KeyValuePair<object, JsonElement>> Fields = new List<KeyValuePair<object, JsonElement>>();
            public readonly List<KeyValuePair<object, GameObject>> Fill = new List<KeyValuePair<object, GameObject>>();
        }

        /// <summary>A type by its class name (the game's types first), or null.</summary>
        public static Type TypeByName(string name)
        {
            Type t;
            if (s_types.TryGetValue(name, out t))
                return t;
            t = Search(name);
            if (t == null)
            {
                try { Assembly.Load("Game"); } catch (Exception) { }
                t = Search(name);
            }
            s_types[name] = t;
            return t;
        }

        static Type Search(string name)
        {
            string clr = name.Replace('.', '+');
            Type engineMatch = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                string an = a.GetName().Name;
                if (an.StartsWith("System") || an.StartsWith("Microsoft") || an.StartsWith("xunit") || an == "netstandard" || an == "mscorlib")
                    continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null)
                        continue;
                    string full = t.FullName ?? "";
                    string shortName = t.DeclaringType == null ? t.Name : full.Substring(full.LastIndexOf('.') + 1);
                    if (shortName == clr || full == name || full == clr)
                    {
                        if (an == "UnityEngine" || an.StartsWith("UnityEngine."))
                            engineMatch = engineMatch ?? t;
                        else
                            return t;
                    }
                }
            }
            return engineMatch;
        }

        static JsonDocument Parse(string file)
        {
            JsonDocumentOptions o = new JsonDocumentOptions();
            o.AllowTrailingCommas = true;
            o.CommentHandling = JsonCommentHandling.Skip;
            return JsonDocument.Parse(File.ReadAllText(file), o);
        }

        /// <summary>Builds a scene's objects, pending: the caller runs their Awake pass.</summary>
        internal static List<GameObject> BuildScene(string file)
        {
            Build b = new Build { File = file, IsScene = true };
            using (JsonDocument doc = Parse(file))
            {
                JsonElement objects;
                if (doc.RootElement.TryGetProperty("objects", out objects))
                    foreach (JsonElement o in objects.EnumerateArray())
                        b.Roots.Add(CreateObject(o, null, b));
                Finish(b);
            }
            return b.Roots;
        }

        /// <summary>A prefab (a GameObject asset, outside the scene) or a ScriptableObject asset from a .json file.</summary>
        internal static Object LoadAsset(string file, string name)
        {
            Build b = new Build { File = file, IsAsset = true };
            using (JsonDocument doc = Parse(file))
            {
                JsonElement root = doc.RootElement;
                JsonElement cls;
                if (root.TryGetProperty("class", out cls) && !root.TryGetProperty("components", out _))
                {
                    Type t = TypeByName(cls.GetString());
                    if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t))
                    {
                        Debug.LogError(file + ": '" + cls.GetString() + "' is not a ScriptableObject class");
                        return null;
                    }
                    ScriptableObject so = ScriptableObject.CreateInstance(t);
                    so.name = name;
                    b.Fields.Add(new KeyValuePair<object, JsonElement>(so, root));
                    b.Fill.Add(new KeyValuePair<object, GameObject>(so, null));
                    Finish(b);
                    return so;
                }
                GameObject go = CreateObject(root, null, b);
                if (!root.TryGetProperty("name", out _))
                    go.name = name;
                b.Roots.Add(go);
                Finish(b);
                return go;
            }
        }

        /// <summary>A prefab asset of one component of that type, its fields all placeholders.</summary>
        internal static GameObject BlankPrefab(Type componentType, string name)
        {
            Build b = new Build { File = "(blank " + name + ")", IsAsset = true };
            GameObject go = NewObject(name, b);
            if (componentType != null)
            {
                Component c = go.GetComponent(componentType) ?? Attach(go, componentType);
                b.Fill.Add(new KeyValuePair<object, GameObject>(c, go));
            }
            b.Roots.Add(go);
            Finish(b);
            return go;
        }

        internal static ScriptableObject BlankAsset(Type type, string name)
        {
            Build b = new Build { File = "(blank " + name + ")", IsAsset = true };
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            so.name = name;
            b.Fill.Add(new KeyValuePair<object, GameObject>(so, null));
            Finish(b);
            return so;
        }

        static GameObject NewObject(string name, Build b)
        {
            GameObject go = new GameObject(name, true);
            if (b.IsAsset)
            {
                Player.RemoveRoot(go);
                go.m_isAsset = true;
            }
            return go;
        }

        static Component Attach(GameObject go, Type t)
        {
            Component c = Lifecycle.CreateComponent(t);
            go.AttachComponent(c);
            return c;
        }

        static void SetParent(GameObject child, GameObject parent)
        {
            Player.RemoveRoot(child);
            child.m_transform.m_parent = parent.m_transform;
            parent.m_transform.m_children.Add(child.m_transform);
        }

        static GameObject CreateObject(JsonElement o, GameObject parent, Build b)
        {
            GameObject go;
            JsonElement v;
            if (o.TryGetProperty("prefab", out v))
            {
                GameObject prefab = Resources.Load(v.GetString()) as GameObject;
                if (prefab == null)
                {
                    Debug.LogError(b.File + ": no prefab '" + v.GetString() + "'");
                    prefab = BlankPrefab(null, v.GetString());
                }
                go = Cloner.CloneHierarchy(prefab, new Dictionary<Object, Object>(), b.IsAsset);
                if (!b.IsAsset)
                    MarkPending(go);
            }
            else
                go = NewObject("GameObject", b);
            if (parent != null)
                SetParent(go, parent);
            if (o.TryGetProperty("name", out v))
                go.name = v.GetString();
            if (o.TryGetProperty("active", out v))
                go.m_activeSelf = v.GetBoolean();
            if (o.TryGetProperty("tag", out v))
                go.tag = v.GetString();
            if (o.TryGetProperty("pos", out v))
                go.m_transform.m_localPosition = (Vector3)Convert(v, typeof(Vector3), b, null, null, "pos");
            if (o.TryGetProperty("rot", out v))
                go.m_transform.m_localRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), b, null, null, "rot"));
            if (o.TryGetProperty("scale", out v))
                go.m_transform.m_localScale = (Vector3)Convert(v, typeof(Vector3), b, null, null, "scale");
            if (o.TryGetProperty("size", out v))
                ((RectTransform)go.m_transform).m_sizeDelta = (Vector2)Convert(v, typeof(Vector2), b, null, null, "size");
            if (o.TryGetProperty("components", out v))
            {
                foreach (JsonElement ce in v.EnumerateArray())
                {
                    JsonElement cls;
                    if (!ce.TryGetProperty("class", out cls))
                    {
                        Debug.LogError(b.File + ": a component of '" + go.name + "' has no \"class\"");
                        continue;
                    }
                    Type t = TypeByName(cls.GetString());
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        Debug.LogError(b.File + ": no component class '" + cls.GetString() + "'");
                        continue;
                    }
                    Component c = typeof(Transform).IsAssignableFrom(t) ? go.m_transform : (go.GetComponent(t) != null && go.GetComponent(t).GetType() == t && o.TryGetProperty("prefab", out _) ? go.GetComponent(t) : Attach(go, t));
                    b.Fields.Add(new KeyValuePair<object, JsonElement>(c, ce));
                    if (!(c is Transform))
                        b.Fill.Add(new KeyValuePair<object, GameObject>(c, go));
                }
            }
            if (o.TryGetProperty("children", out v))
                foreach (JsonElement ch in v.EnumerateArray())
                    CreateObject(ch, go, b);
            return go;
        }

        static void MarkPending(GameObject go)
        {
            go.m_pending = true;
            foreach (Transform t in go.m_transform.m_children)
                MarkPending(t.gameObject);
        }

        static void Finish(Build b)
        {
            HashSet<string> dummy = null;
            Dictionary<object, HashSet<string>> set = new Dictionary<object, HashSet<string>>();
            foreach (KeyValuePair<object, JsonElement> f in b.Fields)
            {
                if (!set.TryGetValue(f.Key, out dummy))
                    set[f.Key] = dummy = new HashSet<string>();
                SetFields(f.Key, f.Value, b, dummy, (f.Key as Component) != null ? ((Component)f.Key).gameObject : null);
            }
            for (int i = 0; i < b.Fill.Count; ++i)
            {
                object target = b.Fill[i].Key;
                if (target.GetType().Assembly == typeof(Object).Assembly)
                    continue;
                HashSet<string> given;
                set.TryGetValue(target, out given);
                FillDefaults(target, b.Fill[i].Value, b, given, 0);
            }
        }

        static void SetFields(object target, JsonElement obj, Build b, HashSet<string> given, GameObject owner)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in obj.EnumerateObject())
            {
                if (p.Name == "class")
                    continue;
                given.Add(p.Name);
                FieldInfo f = FindField(type, p.Name);
                try
                {
                    if (f != null)
                    {
                        f.SetValue(target, Convert(p.Value, f.FieldType, b, owner, f.GetValue(target), p.Name));
                        continue;
                    }
                    // A property is set through its setter, so any code in that setter runs while
                    // the data loads; Unity's deserialization writes fields directly and never
                    // calls setters.
                    PropertyInfo prop = FindProperty(type, p.Name);
                    if (prop != null)
                    {
                        prop.SetValue(target, Convert(p.Value, prop.PropertyType, b, owner, null, p.Name));
                        continue;
                    }
                    Debug.LogError(b.File + ": " + type.Name + " has no serialized field or property '" + p.Name + "'");
                }
                catch (Exception e)
                {
                    Debug.LogError(b.File + ": can't set " + type.Name + "." + p.Name + ": " + e.Message);
                }
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(type))
                if (f.Name == name)
                    return f;
            return null;
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                    return p;
            }
            return null;
        }

        static float F(JsonElement e)
        {
            return e.ValueKind == JsonValueKind.String ? float.Parse(e.GetString(), CultureInfo.InvariantCulture) : (float)e.GetDouble();
        }

        static float[] Floats(JsonElement e, params string[] names)
        {
            float[] r = new float[names.Length];
            if (e.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (JsonElement x in e.EnumerateArray())
                    if (i < r.Length)
                        r[i++] = F(x);
                if (i < 4 && names.Length == 4 && names[3] == "a")
                    r[3] = 1f;
            }
            else
            {
                for (int i = 0; i < names.Length; ++i)
                {
                    JsonElement x;
                    r[i] = e.TryGetProperty(names[i], out x) ? F(x) : (names[i] == "a" ? 1f : 0f);
                }
            }
            return r;
        }

        static object Convert(JsonElement e, Type t, Build b, GameObject owner, object current, string fieldName)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return null;
            if (t == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.Number)
                    return Enum.ToObject(t, e.GetInt64());
                return Enum.Parse(t, e.GetString(), true);
            }
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
            if (t.IsPrimitive)
                return System.Convert.ChangeType(e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2))
            {
                float[] f = Floats(e, "x", "y");
                return new Vector2(f[0], f[1]);
            }
            if (t == typeof(Vector3))
            {
                float[] f = Floats(e, "x", "y", "z");
                return new Vector3(f[0], f[1], f[2]);
            }
            if (t == typeof(Quaternion))
            {
                // A Quaternion is read as three Euler angles passed to Quaternion.Euler, not as
                // the four x, y, z, w components that Unity stores.
                float[] f = Floats(e, "x", "y", "z");
                return Quaternion.Euler(f[0], f[1], f[2]);
            }
            if (t == typeof(Color))
            {
                if (e.ValueKind == JsonValueKind.String)
                {
                    string s = e.GetString().TrimStart('#');
                    Func<int, float> c = i => i + 2 <= s.Length ? int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
                    return new Color(c(0), c(2), c(4), c(6));
                }
                float[] f = Floats(e, "r", "g", "b", "a");
                return new Color(f[0], f[1], f[2], f[3]);
            }
            if (t == typeof(Rect))
            {
                float[] f = Floats(e, "x", "y", "width", "height");
                return new Rect(f[0], f[1], f[2], f[3]);
            }
            if (t == typeof(Keyframe))
            {
                float[] f = Floats(e, "time", "value", "inTangent", "outTangent");
                return new Keyframe(f[0], f[1], f[2], f[3]);
            }
            if (t == typeof(AnimationCurve))
            {
                JsonElement keys = e;
                if (e.ValueKind == JsonValueKind.Object)
                    e.TryGetProperty("keys", out keys);
                List<Keyframe> list = new List<Keyframe>();
                foreach (JsonElement k in keys.EnumerateArray())
                    list.Add((Keyframe)Convert(k, typeof(Keyframe), b, owner, null, fieldName));
                return new AnimationCurve(list.ToArray());
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t))
                return Event(e, t, b, current);
            if (typeof(Object).IsAssignableFrom(t))
                return Reference(e, t, b);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement x in e.EnumerateArray())
                    items.Add(Convert(x, et, b, owner, null, fieldName));
                if (!t.IsArray)
                    return items;
                Array a = Array.CreateInstance(et, items.Count);
                items.CopyTo(a, 0);
                return a;
            }
            if (e.ValueKind != JsonValueKind.Object)
                throw new FormatException("expected an object for " + t.Name + ", got " + e.ValueKind);
            object value = Cloner.NewInstance(t);
            HashSet<string> given = new HashSet<string>();
            SetFields(value, e, b, given, owner);
            FillDefaults(value, owner, b, given, 1);
            return value;
        }

        static object Event(JsonElement e, Type t, Build b, object current)
        {
            Events.UnityEventBase ev = (current as Events.UnityEventBase) ?? (Events.UnityEventBase)Activator.CreateInstance(t, true);
            JsonElement calls = e;
            if (e.ValueKind == JsonValueKind.Object)
                e.TryGetProperty("calls", out calls);
            foreach (JsonElement c in calls.EnumerateArray())
            {
                Events.PersistentCall pc = new Events.PersistentCall();
                JsonElement v;
                if (c.TryGetProperty("target", out v))
                    pc.m_Target = v.ValueKind == JsonValueKind.Object ? Reference(v, typeof(GameObject), b) : Resolve(v.GetString(), b);
                if (pc.m_Target != null && c.TryGetProperty("class", out v))
                    pc.m_Target = ((GameObject)pc.m_Target).GetComponent(TypeByName(v.GetString()));
                if (c.TryGetProperty("method", out v))
                    pc.m_MethodName = v.GetString();
                if (c.TryGetProperty("arg", out v))
                {
                    pc.m_HasArgument = true;
                    // A number or boolean argument is kept as its JSON text in the string
                    // argument, so 3 becomes "3" and true becomes "true"; Unity's persistent calls
                    // keep separate int, float and bool arguments.
                    if (v.ValueKind == JsonValueKind.Object)
                        pc.m_ObjectArgument = Reference(v, typeof(Object), b);
                    else
                        pc.m_StringArgument = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
                }
                if (pc.m_Target == null)
                    Debug.LogError(b.File + ": event target '" + (c.TryGetProperty("target", out v) ? v.ToString() : "") + "' not found");
                ev.m_PersistentCalls.Add(pc);
            }
            return ev;
        }

        static readonly Type[] s_blankAssets = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Font) };

        static bool IsBlankAsset(Type t)
        {
            return Array.IndexOf(s_blankAssets, t) >= 0;
        }

        static Object BlankArt(Type t, string name)
        {
            if (t == typeof(Texture))
                t = typeof(Texture2D);
            Object o = t == typeof(Texture2D) ? new Texture2D(100, 100) : (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        static Object Reference(JsonElement e, Type t, Build b)
        {
            Object found;
            JsonElement v;
            if (e.ValueKind == JsonValueKind.String)
            {
                if (IsBlankAsset(t))
                    return BlankArt(t, e.GetString());
                found = Resources.Load(e.GetString());
            }
            else if (e.TryGetProperty("ref", out v))
                found = Resolve(v.GetString(), b);
            else if (e.TryGetProperty("res", out v))
                found = Resources.Load(v.GetString());
            else
                throw new FormatException("an object reference is {\"ref\": path} or {\"res\": path}");
            Object adapted = Adapt(found, t);
            if (adapted == null && found != null)
                Debug.LogError(b.File + ": " + e.GetRawText() + " has no " + t.Name);
            return adapted;
        }

        static Object Adapt(Object found, Type t)
        {
            if (found == null || t.IsInstanceOfType(found))
                return found;
            GameObject go = found as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(t))
                return go.GetComponent(t);
            Component c = found as Component;
            if (c != null && t == typeof(GameObject))
                return c.gameObject;
            return null;
        }

        static GameObject Resolve(string path, Build b)
        {
            if (b.IsScene)
            {
                string first = path.Split('/')[0];
                foreach (GameObject root in b.Roots)
                {
                    if (root.name != first)
                        continue;
                    Transform t = first.Length == path.Length ? root.m_transform : root.m_transform.Find(path.Substring(first.Length + 1));
                    if (t != null)
                        return t.gameObject;
                }
                // When no object of the scene being built matches, the path is looked up among
                // live objects, so a reference can reach an object from an earlier scene, which
                // Unity's scene data cannot hold.
                Transform live = Player.FindPath(path, true);
                if (live != null)
                    return live.gameObject;
            }
            else if (b.Roots.Count > 0)
            {
                GameObject root = b.Roots[0];
                if (path == "" || path == "." || path == root.name)
                    return root;
                Transform t = root.m_transform.Find(path);
                if (t == null && path.StartsWith(root.name + "/"))
                    t = root.m_transform.Find(path.Substring(root.name.Length + 1));
                if (t != null)
                    return t.gameObject;
            }
            Debug.LogError(b.File + ": no object at '" + path + "'");
            return null;
        }

        // ---- placeholders ----

        static bool Reuses(Type t)
        {
            return t.Assembly != typeof(Object).Assembly || t == typeof(Camera);
        }

        static Component FindExisting(Type t, Build b)
        {
            foreach (GameObject root in b.Roots)
                foreach (Component c in Lifecycle.ComponentsInChildren(root, t, true))
                    if (c.GetType() == t)
                        return c;
            if (b.IsScene)
                foreach (Object o in Player.FindAll(t, true))
                    if (o.GetType() == t)
                        return (Component)o;
            return null;
        }

        static void FillDefaults(object target, GameObject owner, Build b, HashSet<string> given, int depth)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
            {
                if (given != null && given.Contains(f.Name))
                    continue;
                object current = f.GetValue(target);
                Type t = f.FieldType;
                if (t == typeof(string))
                {
                    if (current == null)
                        f.SetValue(target, "");
                }
                else if (t.IsArray)
                {
                    if (current == null)
                        f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (current == null)
                        f.SetValue(target, Activator.CreateInstance(t));
                }
                else if (typeof(Object).IsAssignableFrom(t))
                {
                    if ((current as Object) == null && depth < c_maxPlaceholderDepth)
                        f.SetValue(target, Placeholder(t, f.Name, owner, b, depth));
                }
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(t))
                {
                    if (current == null)
                        f.SetValue(target, Activator.CreateInstance(t, true));
                }
                else if (!t.IsPrimitive && !t.IsEnum && depth < c_maxPlaceholderDepth && t.Namespace == null)
                {
                    // Only classes with no namespace get an instance here; a [Serializable] class
                    // from a namespace that the data leaves out stays null, whereas Unity's
                    // serializer always builds an instance of it.
                    object v = current ?? Cloner.NewInstance(t);
                    FillDefaults(v, owner, b, null, depth + 1);
                    f.SetValue(target, v);
                }
            }
        }

        static Object Placeholder(Type t, string fieldName, GameObject owner, Build b, int depth)
        {
            if (IsBlankAsset(t))
                return BlankArt(t, fieldName);
            if (t == typeof(TextAsset))
                return new TextAsset("");
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (t.IsAbstract)
                    return null;
                ScriptableObject so = ScriptableObject.CreateInstance(t);
                so.name = fieldName;
                FillDefaults(so, null, b, null, depth + 1);
                return so;
            }
            bool isGameObject = t == typeof(GameObject);
            bool isTransform = t == typeof(Transform) || t == typeof(RectTransform);
            if (!isGameObject && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface
                || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)))
                return null;
            if (!isGameObject && !isTransform && Reuses(t))
            {
                Component existing = FindExisting(t, b);
                if (existing != null)
                    return existing;
            }
            GameObject go = new GameObject(fieldName, !b.IsAsset);
            if (b.IsAsset)
            {
                Player.RemoveRoot(go);
                go.m_isAsset = true;
            }
            if (owner != null)
                SetParent(go, owner);
            else if (!b.IsAsset)
                b.Roots.Add(go);
            if (isGameObject)
                return go;
            if (isTransform)
                return go.m_transform;
            Component c = Attach(go, t);
            if (c.GetType().Assembly != typeof(Object).Assembly)
                FillDefaults(c, go, b, null, depth + 1);
            return c;
        }
    }
}
