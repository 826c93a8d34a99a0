/*
 * Stand-in for Unity's GameObject: name, tag, layer, active state, components and look-ups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool isAsset;
        private bool m_ActiveSelf = true;
        private Transform m_Transform;

        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted here, where Unity rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), false)
        {
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        private GameObject(string name, bool rect, bool asset)
        {
            this.name = name;
            isAsset = asset;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.gameObject = this;
            m_Transform.name = name;
            this.components.Add(m_Transform);
            if (!asset)
            {
                Engine.AddRoot(this);
            }
        }

        // A prefab: outside every scene, never active there.
        internal static GameObject CreateAsset(string name, bool rect)
        {
            return new GameObject(name, rect, true);
        }

        public override string name
        {
            get { return base.name; }
            set
            {
                base.name = value;
                if (m_Transform != null)
                {
                    m_Transform.name = value;
                }
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !m_ActiveSelf || isAsset)
                {
                    return false;
                }
                Transform parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            if (!wasActive && activeInHierarchy)
            {
                ActivateTree(true);
            }
            else if (wasActive && !activeInHierarchy)
            {
                ActivateTree(false);
            }
        }

        internal void SetActiveQuiet(bool value)
        {
            m_ActiveSelf = value;
        }

        // Runs Awake/OnEnable (or OnDisable) on this object and its active children.
        internal void ActivateTree(bool enable)
        {
            if (enable && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToList())
            {
                if (c is Behaviour b)
                {
                    if (enable)
                    {
                        b.Activate();
                    }
                    else
                    {
                        b.Deactivate();
                    }
                }
            }
            foreach (Transform child in m_Transform.children.ToList())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    child.gameObject.ActivateTree(enable);
                }
            }
        }

        /// <summary>
        /// A tag that is not defined just compares unequal in this stub, where Unity reports the
        /// undefined tag as an error.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = m_Transform;
            t.gameObject = this;
            t.name = name;
            t.CopyLocalFrom(old);
            foreach (Transform child in old.children.ToList())
            {
                child.SetParentLocal(t);
            }
            Transform parent = old.parent;
            int index = parent != null ? parent.children.IndexOf(old) : -1;
            old.SetParentLocal(null);
            Engine.RemoveRoot(this);
            m_Transform = t;
            components[components.IndexOf(old)] = t;
            if (parent != null)
            {
                t.SetParentLocal(parent);
                parent.children.Remove(t);
                parent.children.Insert(index, t);
            }
            else
            {
                Engine.AddRoot(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentQuiet(type);
            if (c is Behaviour b && activeInHierarchy)
            {
                b.Activate();
            }
            return c;
        }

        internal Component AddComponentQuiet(Type type, bool addRequired = true)
        {
            if (type == typeof(RectTransform))
            {
                ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            Engine.Register(c);
            foreach (RequireComponent req in addRequired ? type.GetCustomAttributes(typeof(RequireComponent), true) : new object[0])
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponentQuiet(needed);
                    }
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            found.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.children)
            {
                if (includeInactive || child.gameObject.m_ActiveSelf)
                {
                    child.gameObject.CollectInChildren(found, includeInactive);
                }
            }
        }

        /// <summary>
        /// Inactive parents are searched too in this stub, where Unity's overload without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToList())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.CallByName(methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.Roots())
                {
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            return Engine.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return Engine.AllGameObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        /// <summary>
        /// Only a MeshFilter and a MeshRenderer are added, and the mesh is an empty one named after
        /// the type, where Unity also adds a matching collider and a real mesh.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().mesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            return go;
        }
    }

    /// <summary>
    /// Only two shapes, so the values differ from Unity's enum: Cylinder is 1 here, where Unity has
    /// Capsule at 1 and Cylinder at 2.
    /// </summary>
    public enum PrimitiveType
    {
        Sphere,
        Cylinder
    }
}
