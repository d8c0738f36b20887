// Part of the engine stand-in: Instantiate's copy of a GameObject tree, field by field as Unity serializes it, with references inside the tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject source, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            bool wasBuilding = Engine.CreatingAssets;
            Engine.CreatingAssets = false;
            try
            {
                Engine.Build(() =>
                {
                    GameObject root = CopyObjects(source.transform, map);
                    root.name = source.name + "(Clone)";
                    foreach (var pair in map)
                    {
                        var from = pair.Key as Component;
                        if (from != null && !(from is Transform)) CopyFields(from, pair.Value, map);
                    }
                    if (parent != null) root.transform.SetParent(parent, false);
                    if (place)
                    {
                        root.transform.position = position;
                        root.transform.rotation = rotation;
                    }
                });
            }
            finally { Engine.CreatingAssets = wasBuilding; }
            return (GameObject)map[source];
        }

        static GameObject CopyObjects(Transform from, Dictionary<object, object> map)
        {
            var go = new GameObject(from.gameObject.name, false);
            map[from.gameObject] = go;
            map[from] = go.transform;
            go.m_active = from.gameObject.m_active;
            go.tag = from.gameObject.tag;
            go.layer = from.gameObject.layer;
            go.transform.localPosition = from.localPosition;
            go.transform.localRotation = from.localRotation;
            go.transform.localScale = from.localScale;
            foreach (Component c in from.gameObject.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                Physics.Track(copy);
                map[c] = copy;
            }
            foreach (Transform child in from.m_children)
            {
                GameObject cgo = CopyObjects(child, map);
                cgo.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static readonly HashSet<Type> s_engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && !s_engineBases.Contains(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (engineType ? f.IsNotSerialized : !Serialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
                }
            }
            var b = from as Behaviour;
            if (b != null) ((Behaviour)to).enabled = b.enabled;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object value, Dictionary<object, object> map, bool engineType)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate) return value;
            var array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineType), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, engineType));
                return copy;
            }
            if (engineType && !type.IsValueType) return value;
            if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = type.IsValueType ? RuntimeHelpersCopy(value)
                    : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            // A delegate, returned unchanged above, or a value of any other type left here, such
            // as a Dictionary, reaches the clone as the same shared reference; Unity's serializer
            // skips such fields, so a clone there keeps what its own constructor set.
            return value;
        }

        /// <summary>
        /// What Unity's serializer gives a new script: no serialized string, array, list or
        /// serializable class is null. References to objects stay null.
        /// </summary>
        internal static void InitSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            for (Type t = target.GetType(); t != null && !s_engineBases.Contains(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!Serialized(f)) continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        if (ft == typeof(string)) value = "";
                        else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                        else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                            && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                        {
                            value = Activator.CreateInstance(ft);
                            InitSerializedDefaults(value, depth + 1);
                        }
                        if (value != null) f.SetValue(target, value);
                    }
                }
            }
        }

        static object RuntimeHelpersCopy(object boxed)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boxed, null);
        }
    }
}
