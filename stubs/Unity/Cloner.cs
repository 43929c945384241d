// Stand-in for the Unity engine's Instantiate (prefab copy) and serialized-field defaults: written for this project, not the engine's code.
// A clone copies what the engine would serialize: public and [SerializeField] fields; references into the copied
// hierarchy point at the copies. Engine components (Camera, BoxCollider, ...) copy all their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is null || original.m_destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
            if (src == null) return original.CloneObject();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields((Component)pair.Value, c, map);

            var t = root.m_transform;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
                if (worldPositionStays)
                {
                    var st = src.m_transform;
                    t.position = st.position; t.rotation = st.rotation;
                }
            }
            foreach (var pair in map) if (pair.Value is GameObject g) Engine.s_objects.Add(g);
            foreach (var pair in map) if (pair.Value is MonoBehaviour mb) Engine.s_behaviours.Add(mb);
            if (root.activeInHierarchy) Lifecycle.Activate(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            var st = src.m_transform; var t = go.m_transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[st] = t;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = Component.Create(c.GetType(), go);
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (var ch in st.m_children)
            {
                var cg = CopyTree(ch.m_gameObject, map);
                cg.m_transform.m_parent = t;
                t.m_children.Add(cg.m_transform);
            }
            return go;
        }

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == typeof(Object).Assembly;

        internal static bool IsSerialized(FieldInfo f)
            => !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
               && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static void CopyFields(Component dst, Component src, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool all = IsEngineType(t);
                foreach (var f in t.GetFields(Flags))
                {
                    if (all ? f.IsStatic || f.IsLiteral || f.IsInitOnly : !IsSerialized(f)) continue;  // not serialized: keeps its initializer
                    f.SetValue(dst, all ? Remap(f.GetValue(src), map) : CopyValue(f.GetValue(src), f.FieldType, map, 0));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
            => v is Object o && map.TryGetValue(o, out var m) ? m : v;

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            // Here a null field of any type except string stays null in the copy. Unity's
            // serializer instead gives a clone an empty array or list, or a new instance of a
            // [Serializable] class.
            if (v == null) return type == typeof(string) ? "" : null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var vt = v.GetType();
            // A struct is returned as it is, so any Object references inside a serialized struct
            // still point at the original hierarchy. Unity remaps references inside structs to the
            // copies as well.
            if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType || depth > 8) return v;
            if (v is Array a)
            {
                var et = vt.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, et, map, depth + 1));
                return nl;
            }
            if (vt.IsSerializable && vt.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(vt))
            {
                var copy = Activator.CreateInstance(vt);
                for (var t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(Flags))
                        if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
                return copy;
            }
            // When the field holds an object of a class that is not [Serializable], the clone
            // shares that same object with the original. Unity does not serialize such a field, so
            // its clone keeps the value from its own initializer.
            return v;
        }

        // A freshly added script gets what the engine's serializer gives: "" for strings, empty lists and arrays, [Serializable] objects.
        internal static void InitSerializedDefaults(Component c)
        {
            for (var t = c.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                if (IsEngineType(t)) continue;
                foreach (var f in t.GetFields(Flags))
                {
                    if (!IsSerialized(f) || f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                             && !(ft.Namespace ?? "").StartsWith("System") && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }
    }
}
