// Stands in for UnityEngine.GameObject: a named object holding a Transform and components, active or
// not, in a scene; GetComponent(s)(InChildren/InParent), AddComponent, Find, tags, layers, SendMessage.
// A placeholder GameObject stands for a prefab or scene part that is not written (see Placeholders.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's components in a list whose first entry is its Transform, and reports
    /// creation, added components and changes of live activity to Engine. A lookup that finds no
    /// matching component hands the type to Placeholders.AutoAdd, and a component added to a
    /// placeholder object is passed to Placeholders.Fill. Objects made as assets are never
    /// registered with Engine and never count as live.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal bool m_activeSelf = true;
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_asset;          // a prefab held by Resources / an asset bundle: never live
        internal bool m_placeholder;    // stands for unwritten prefab/scene data
        internal int m_placeholderDepth;
        internal int m_scene;
        string m_tag = "Untagged";
        int m_layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            m_name = name;
            m_asset = asset;
            m_transform = new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            if (!asset) Engine.RegisterObject(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_go.m_activeSelf) return false;
                return true;
            }
        }
        // Live: in a scene (not an asset), not destroyed and active in the hierarchy.
        internal bool IsLiveActive { get { return !m_asset && !m_destroyed && activeInHierarchy; } }

        /// <summary>
        /// Any int is accepted here, whereas Unity requires a layer from 0 to 31.
        /// </summary>
        public int layer { get { return m_layer; } set { m_layer = value; } }
        /// <summary>
        /// Any string is accepted, unlike Unity, which reports an error for a tag not defined in
        /// the project.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = IsLiveActive;
            m_activeSelf = value;
            bool now = IsLiveActive;
            if (was != now) Engine.ActivationChanged(this, now);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent rc = (RequireComponent)a;
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && req != type && FindOwn(req) == null) AddComponent(req);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            m_components.Add(c);
            if (m_placeholder) Placeholders.Fill(c);
            Engine.RegisterComponent(c);
            if (IsLiveActive) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            // Unity returns null when no component matches, but here the result comes from
            // Placeholders.AutoAdd.
            return Placeholders.AutoAdd(this, type);
        }
        internal Component FindOwn(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Collect<T>(false, true, false).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Collect<T>(false, true, false)); }
        public Component[] GetComponents(Type type) { return CollectTyped(type, false, true, false).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> l = CollectTyped(type, true, includeInactive, true);
            // When nothing in the searched hierarchy matches, the result also comes from
            // Placeholders.AutoAdd instead of Unity's null.
            return l.Count > 0 ? l[0] : Placeholders.AutoAdd(this, type);
        }
        public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false, false).ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false).ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(Collect<T>(true, includeInactive, false)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return CollectTyped(type, true, includeInactive, false).ToArray(); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_go.activeInHierarchy) continue;
                Component c = t.m_go.FindOwn(type);
                if (c != null) return c;
            }
            return null;
        }

        List<T> Collect<T>(bool children, bool includeInactive, bool first)
        {
            List<T> l = new List<T>();
            foreach (Component c in CollectTyped(typeof(T), children, includeInactive, first)) l.Add((T)(object)c);
            return l;
        }
        // Depth-first, self first. Inactive objects are skipped in children searches unless asked.
        List<Component> CollectTyped(Type type, bool children, bool includeInactive, bool first)
        {
            List<Component> l = new List<Component>();
            Walk(this, type, children, includeInactive, first, l);
            return l;
        }
        static void Walk(GameObject go, Type type, bool children, bool includeInactive, bool first, List<Component> l)
        {
            if (children && !includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    l.Add(c);
                    if (first) return;
                }
            }
            if (!children) return;
            foreach (Transform ch in go.m_transform.m_children.ToArray())
            {
                Walk(ch.m_go, type, true, includeInactive, first, l);
                if (first && l.Count > 0) return;
            }
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed) found |= Engine.CallMessage(c, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            // The options argument is ignored, so no error is logged when nothing receives the
            // message, unlike Unity with RequireReceiver.
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform ch in m_transform.m_children.ToArray()) ch.m_go.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        // ---- find ----
        // By name, or by path "a/b/c" from a root; active objects only.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool path = name.IndexOf('/') >= 0;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (!path)
                {
                    if (go.m_name == name) return go;
                }
                else if (go.m_transform.m_parent == null)
                {
                    string p = name.TrimStart('/');
                    int i = p.IndexOf('/');
                    if (p.Substring(0, i) != go.m_name) continue;
                    Transform t = go.m_transform.FindNoPlaceholder(p.Substring(i + 1));
                    if (t != null && t.m_go.activeInHierarchy) return t.m_go;
                }
            }
            return null;
        }
        /// <summary>
        /// An undefined tag yields an empty array here, whereas Unity throws for a tag not defined
        /// in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.activeInHierarchy && go.m_tag == tag) l.Add(go);
            return l.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
