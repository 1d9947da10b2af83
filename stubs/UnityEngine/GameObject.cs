// Stand-in for the Unity engine's GameObject: name, tag, layer, active state, components and the
// Find calls. Objects built by the view loader are prefabs: outside the scene until instantiated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_inScene;
        [NonSerialized] internal bool m_keepOnLoad;
        readonly Transform m_transform;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that the project
        /// does not define is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_inScene = !Engine.BuildingPrefab;
            m_transform = (Transform)AddComponentInternal(typeof(Transform));
            if (m_inScene) Engine.AddToScene(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        internal Component AddComponentInternal(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentInternal(type);
            if (m_inScene) { Engine.AddComponentToScene(c); Engine.Refresh(this); }
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() where T : Component { return m_components.OfType<T>().Where(c => !c.m_destroyed).ToArray(); }

        public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_children) Collect(child.gameObject, includeInactive, found);
        }

        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        /// <summary>Active objects only; a name with '/' is a path from a root object.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                int i = path.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == path[i - 1]) { t = t.parent; i--; }
                if (i == 0 && (path.Length == 1 || t.parent == null || !name.StartsWith("/"))) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
        }

        /// <summary>A primitive with its collider and a renderer; a Quad is one unit square facing -z.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // The mesh here is four vertices all at zero, while Unity's primitives carry meshes of
            // their real shape.
            go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[4] };
            go.AddComponent<MeshRenderer>();
            // Only Sphere gets a SphereCollider here and every other primitive gets a BoxCollider,
            // while Unity gives Capsule and Cylinder a CapsuleCollider and Plane and Quad a
            // MeshCollider.
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else go.AddComponent<BoxCollider>().size = type == PrimitiveType.Quad ? new Vector3(1, 1, 0) : Vector3.one;
            return go;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
