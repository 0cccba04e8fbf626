// Stands in for the prefab and scene data that is not written (engine assets): a placeholder
// GameObject plays the part of its missing data. A component added to a placeholder gets blank parts
// for its serialized fields (public or [SerializeField] fields of Unity object types, in the game's own
// classes); GetComponent/GetComponentInChildren of a component it lacks adds one; Find and GetChild on a
// placeholder give blank children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // Blank parts are made this many levels deep at most.
        const int MaxDepth = 4;
        static readonly Assembly s_stubs = typeof(Placeholders).Assembly;

        internal static GameObject Create(string name, Transform parent, int depth, bool asset = false)
        {
            GameObject go = new GameObject(name, asset || (parent != null && parent.m_go.m_asset));
            go.m_placeholder = true;
            go.m_placeholderDepth = depth;
            if (parent != null) go.m_transform.SetParent(parent, false);
            return go;
        }

        internal static readonly Dictionary<string, Action<GameObject>> s_prefabs = new Dictionary<string, Action<GameObject>>();

        // The prefab of that path (Resources path or bundle asset name): a placeholder asset, filled in
        // by the host's builder when one is registered for the path or its last part.
        internal static GameObject Prefab(string path)
        {
            // An unknown path still gives a placeholder prefab, where Resources.Load in Unity
            // returns null.
            string p = path.Replace('\\', '/');
            string name = p.Substring(p.LastIndexOf('/') + 1);
            GameObject go = Create(name, null, 0, true);
            Action<GameObject> build;
            if (s_prefabs.TryGetValue(p.ToLowerInvariant(), out build) || s_prefabs.TryGetValue(name.ToLowerInvariant(), out build))
            {
                try { build(go); }
                catch (Exception e) { Engine.ReportException(e); }
            }
            return go;
        }

        internal static Component AutoAdd(GameObject go, Type type)
        {
            // A lookup that goes through here adds the missing component to a placeholder and
            // returns it, where Unity's component lookups return null.
            if (!go.m_placeholder || go.m_destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract
                || type.ContainsGenericParameters || type == typeof(Transform)) return null;
            return go.AddComponent(type);
        }

        internal static Transform FindBlank(Transform t, string path)
        {
            if (!t.m_go.m_placeholder) return null;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.FindNoPlaceholder(part);
                if (next == null)
                {
                    if (!t.m_go.m_placeholder) return null;
                    // A missing child of a placeholder is created blank, where Transform.Find in
                    // Unity returns null.
                    next = Create(part, t, t.m_go.m_placeholderDepth + 1).m_transform;
                }
                t = next;
            }
            return t;
        }

        internal static void EnsureChildren(Transform t, int index)
        {
            if (!t.m_go.m_placeholder) return;
            // Children are created until the index exists, for indices below 1000, where GetChild
            // in Unity throws for an index out of range.
            while (t.m_children.Count <= index && index < 1000)
                Create("Child" + t.m_children.Count, t, t.m_go.m_placeholderDepth + 1);
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        // Fills the null serialized fields of a component just added to a placeholder.
        internal static void Fill(Component c)
        {
            GameObject go = c.m_go;
            if (go.m_placeholderDepth >= MaxDepth) return;
            for (Type t = c.GetType(); t != null && t.Assembly != s_stubs; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Null serialized references are filled with blank objects here, where Unity
                    // leaves a reference that the scene data does not set as null.
                    if (!IsSerializedField(f) || f.GetValue(c) != null) continue;
                    object v = Blank(f.FieldType, f.Name, go);
                    if (v != null) f.SetValue(c, v);
                }
            }
        }

        static object Blank(Type type, string name, GameObject owner)
        {
            int depth = owner.m_placeholderDepth + 1;
            if (type == typeof(GameObject)) return Create(name, owner.m_transform, depth);
            if (type == typeof(Transform)) return Create(name, owner.m_transform, depth).m_transform;
            if (typeof(Component).IsAssignableFrom(type))
                return type.IsAbstract || type.ContainsGenericParameters ? null : Create(name, owner.m_transform, depth).AddComponent(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
                Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                o.m_name = name;
                return o;
            }
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (Cloner.IsSerializableClass(type) && type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
            return null;
        }
    }

    // Instantiate: copies an object tree; references inside the tree point at the copies.
    internal static class Cloner
    {
        static readonly Assembly s_stubs = typeof(Cloner).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_go;
            if (src == null)
            {
                Object a = original.CloneAsset();
                a.m_name = original.m_name + "(Clone)";
                return a;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject root = CloneTree(src, map, made);
            root.m_name = src.m_name + "(Clone)";
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
                if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);

            if (parent != null) root.m_transform.SetParent(parent, worldStays && !pos.HasValue);
            if (pos.HasValue) { root.m_transform.position = pos.Value; root.m_transform.rotation = rot.Value; }

            bool asset = parent != null && parent.m_go.m_asset;
            if (!asset)
            {
                foreach (GameObject g in made)
                {
                    g.m_asset = false;
                    Engine.RegisterObject(g);
                    foreach (Component c in g.m_components) Engine.RegisterComponent(c);
                }
                if (root.IsLiveActive) Engine.ActivationChanged(root, true);
            }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<GameObject> made)
        {
            GameObject g = new GameObject(src.m_name, true);
            made.Add(g);
            g.m_activeSelf = src.m_activeSelf;
            g.layer = src.layer;
            g.tag = src.tag;
            g.m_placeholder = src.m_placeholder;
            g.m_placeholderDepth = src.m_placeholderDepth;
            map[src] = g;
            map[src.m_transform] = g.m_transform;
            g.m_transform.localPosition = src.m_transform.localPosition;
            g.m_transform.localRotation = src.m_transform.localRotation;
            g.m_transform.localScale = src.m_transform.localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_go = g;
                if (n is Behaviour b) b.m_enabled = ((Behaviour)c).m_enabled;
                g.m_components.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in src.m_transform.m_children)
            {
                if (ch.m_go.m_destroyed) continue;
                GameObject cg = CloneTree(ch.m_go, map, made);
                cg.m_transform.m_parent = g.m_transform;
                g.m_transform.m_children.Add(cg.m_transform);
            }
            return g;
        }

        // The game's classes: their serialized fields, as Unity copies them. Stand-in classes: all
        // their fields but delegates (their state is the engine's own).
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == s_stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!stub && (!Placeholders.IsSerializedField(f) || !IsSerializable(f.FieldType))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, stub, 0));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool stub, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array arr && t.GetArrayRank() == 1)
            {
                Array n = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) n.SetValue(CopyValue(arr.GetValue(i), map, stub, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, stub, depth + 1));
                return n;
            }
            // Past this depth the nested object is shared with the original rather than copied,
            // where Unity's copy never shares a plain serializable object.
            if (IsSerializableClass(t) && depth < 7)
            {
                // The copy is made without running a constructor and takes every field, not only
                // the serialized ones, where Unity's copy keeps only serialized fields.
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
                            f.SetValue(n, CopyValue(f.GetValue(v), map, stub, depth + 1));
                return n;
            }
            return v;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
        }

        static bool IsSerializable(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsValueType) return t.Assembly == s_stubs || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }
    }
}
