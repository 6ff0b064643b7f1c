// Stand-in for the Unity engine: UnityEngine.Events.UnityEventBase. Holds the persistent calls
// that the data wires (target, public method name, optional argument) and invokes them by
// reflection; runtime listeners live in the subclasses and are not copied by Instantiate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unity stores a typed argument for each call and binds the method by its exact parameter
    /// type; this stub keeps one string or object argument, picks a method by name and parameter
    /// count only, and parses the string into the parameter's type at each invoke.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls == null ? 0 : m_PersistentCalls.Count;
        }

        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].m_Target; }

        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].m_MethodName; }

        // Calls every persistent call in order. hasDynamic/dynamicArg carry the argument of
        // UnityEvent<T0>.Invoke, given to one-parameter methods that have no argument of their own.
        internal void InvokePersistent(bool hasDynamic, object dynamicArg)
        {
            if (m_PersistentCalls == null)
                return;
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
                InvokeCall(call, hasDynamic, dynamicArg);
        }

        void InvokeCall(PersistentCall call, bool hasDynamic, object dynamicArg)
        {
            if (call == null)
                return;
            // A destroyed target is still called, as Unity does; only a missing one is skipped.
            if (ReferenceEquals(call.m_Target, null))
            {
                Debug.LogError("UnityEvent: persistent call '" + call.m_MethodName + "' has no target");
                return;
            }
            if (string.IsNullOrEmpty(call.m_MethodName))
            {
                Debug.LogError("UnityEvent: persistent call on '" + call.m_Target.name + "' has no method name");
                return;
            }
            bool wantsArg = call.m_HasArgument || hasDynamic;
            object receiver = null;
            MethodInfo method = null;
            GameObject go = call.m_Target as GameObject;
            // A GameObject target is searched here component by component; in Unity the stored
            // target is already the chosen component, or the GameObject itself for its own
            // methods.
            if (!ReferenceEquals(go, null))
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    method = FindMethod(c.GetType(), call.m_MethodName, wantsArg);
                    if (method != null)
                    {
                        receiver = c;
                        break;
                    }
                }
                // No component has it: a GameObject method such as SetActive.
                if (method == null)
                {
                    method = FindMethod(typeof(GameObject), call.m_MethodName, wantsArg);
                    receiver = go;
                }
            }
            else
            {
                receiver = call.m_Target;
                method = FindMethod(receiver.GetType(), call.m_MethodName, wantsArg);
            }
            if (method == null)
            {
                Debug.LogError("UnityEvent: no public method '" + call.m_MethodName + "' with at most one parameter on '"
                    + call.m_Target.name + "' (" + call.m_Target.GetType().Name + ")");
                return;
            }
            object[] args = new object[0];
            ParameterInfo[] ps = method.GetParameters();
            if (ps.Length == 1)
            {
                object arg;
                if (!ArgumentFor(call, ps[0].ParameterType, hasDynamic, dynamicArg, out arg))
                    return;
                args = new object[] { arg };
            }
            // DoNotWrapExceptions lets a listener's exception reach the caller unchanged.
            method.Invoke(receiver, BindingFlags.DoNotWrapExceptions, null, args, CultureInfo.InvariantCulture);
        }

        // A public instance method (inherited ones too) with that name and no or one parameter;
        // with an argument to give, a one-parameter method is preferred, else a parameterless one.
        static MethodInfo FindMethod(Type type, string name, bool wantsArg)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != name || m.IsGenericMethodDefinition)
                    continue;
                int n = m.GetParameters().Length;
                if (n == 0 && none == null)
                    none = m;
                else if (n == 1 && one == null)
                    one = m;
            }
            // A parameterless event can thus call a one-parameter method with a default argument
            // (0, false or null), a method Unity would not bind to a call without an argument.
            if (wantsArg)
                return one ?? none;
            return none ?? one;
        }

        static bool ArgumentFor(PersistentCall call, Type type, bool hasDynamic, object dynamicArg, out object arg)
        {
            arg = null;
            if (call.m_HasArgument)
            {
                if (!ReferenceEquals(call.m_ObjectArgument, null))
                {
                    if (type.IsInstanceOfType(call.m_ObjectArgument))
                    {
                        arg = call.m_ObjectArgument;
                        return true;
                    }
                    Debug.LogError("UnityEvent: argument '" + call.m_ObjectArgument.name + "' of '" + call.m_MethodName
                        + "' is not a " + type.Name);
                    return false;
                }
                try
                {
                    arg = Convert(call.m_StringArgument, type);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.LogError("UnityEvent: can't pass '" + call.m_StringArgument + "' to '" + call.m_MethodName
                        + "' as " + type.Name + ": " + e.Message);
                    return false;
                }
            }
            if (hasDynamic && (dynamicArg == null ? !type.IsValueType : type.IsInstanceOfType(dynamicArg)))
            {
                arg = dynamicArg;
                return true;
            }
            arg = type.IsValueType ? Activator.CreateInstance(type) : null;
            return true;
        }

        static object Convert(string s, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
                return s;
            s = (s ?? "").Trim();
            if (type.IsEnum)
                return Enum.Parse(type, s, true);
            if (type == typeof(bool))
            {
                int n;
                if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                    return n != 0;
                return bool.Parse(s);
            }
            if (type == typeof(int))
                return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (type == typeof(float))
                return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }
}
