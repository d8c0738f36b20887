// Part of the engine stand-in: calls a script's messages (Awake, OnEnable, Start, Update...) by name through reflection, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>The methods of that name on the script's class and its bases, most derived first.</summary>
        static MethodInfo[] Find(Type type, string name)
        {
            var key = (type, name);
            MethodInfo[] found;
            if (s_methods.TryGetValue(key, out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
                }
            }
            found = list.ToArray();
            s_methods[key] = found;
            return found;
        }

        internal static bool Has(Component c, string name) { return Find(c.GetType(), name).Length > 0; }

        /// <summary>Calls the method if the script has it; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo[] methods = Find(c.GetType(), name);
            if (methods.Length == 0) return false;
            object result;
            try
            {
                result = Invoke(c, methods, arg);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return true;
            }
            var routine = result as IEnumerator;
            // Any message whose method returns an IEnumerator, Awake included, is started as a
            // coroutine here; Unity does not run Awake or Update as a coroutine.
            if (routine != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(routine);
            return true;
        }

        internal static object Invoke(Component c, string name, object arg)
        {
            MethodInfo[] methods = Find(c.GetType(), name);
            if (methods.Length == 0) throw new MissingMethodException(c.GetType().Name, name);
            return Invoke(c, methods, arg);
        }

        static object Invoke(Component c, MethodInfo[] methods, object arg)
        {
            MethodInfo pick = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
                if (ps.Length == 0 && pick == null) pick = m;
            }
            if (pick == null) pick = methods[0];
            ParameterInfo[] p = pick.GetParameters();
            object[] args = p.Length == 0 ? null : new[] { arg ?? (p[0].ParameterType.IsValueType ? Activator.CreateInstance(p[0].ParameterType) : null) };
            return pick.Invoke(c, args);
        }

        /// <summary>A script added to an active object wakes at once, unless a scene is being built.</summary>
        internal static void OnAdded(Component c)
        {
            if (Engine.Building) return;
            Sync(c.gameObject);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (Engine.Building || !b.m_gameObject.inScene) return;
            if (b.enabled && b.m_awoken && b.m_gameObject.activeInHierarchy && !b.m_live)
            {
                b.m_live = true;
                if (b is MonoBehaviour) Engine.Woke((MonoBehaviour)b);
                Call(b, "OnEnable");
            }
            else if (!b.enabled && b.m_live)
            {
                b.m_live = false;
                Call(b, "OnDisable");
            }
        }

        /// <summary>After an object or its parent turned on or off: Awake, OnEnable or OnDisable where the state changed.</summary>
        internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
        {
            if (Engine.Building) return;
            foreach (var pair in before)
            {
                if (pair.Key.activeInHierarchy != pair.Value) Sync(pair.Key);
            }
        }

        /// <summary>Brings every script of the object in line with its active state.</summary>
        internal static void Sync(GameObject go)
        {
            if (!go.inScene) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_components.ToArray())
            {
                var b = c as Behaviour;
                if (b == null || b.m_destroyed || !(b is MonoBehaviour)) continue;
                if (active)
                {
                    if (!b.m_awoken)
                    {
                        b.m_awoken = true;
                        Call(b, "Awake");
                    }
                    if (b.enabled && !b.m_live && !b.m_destroyed && go.activeInHierarchy)
                    {
                        b.m_live = true;
                        Engine.Woke((MonoBehaviour)b);
                        Call(b, "OnEnable");
                    }
                }
                else if (b.m_live)
                {
                    b.m_live = false;
                    Call(b, "OnDisable");
                    Engine.StopCoroutines((MonoBehaviour)b, r => true);
                }
            }
        }

        internal static void Destroying(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null) return;
            if (b.m_live)
            {
                b.m_live = false;
                Call(b, "OnDisable");
            }
            if (b.m_awoken) Call(b, "OnDestroy");
            Engine.StopCoroutines(b, r => true);
            Engine.CancelInvokes(b, null);
        }
    }
}
