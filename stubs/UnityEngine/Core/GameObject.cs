// Stand-in for Unity's GameObject: a named node holding components (its Transform first), with
// activation (SetActive, activeSelf, activeInHierarchy) that drives the components' lifecycle.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Headless;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NoCopy] internal List<Component> _components = new List<Component>();
        [NoCopy] internal Transform _transform;
        [NoCopy] internal bool _activeSelf = true;
        [NoCopy] internal bool _prefab;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            tag = "Untagged";
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (register)
            {
                Engine.AddRoot(this);
            }
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored. Unity accepts only layers 0 to 31 and reports an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag. Unity throws a UnityException when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = _transform;
                while (t != null)
                {
                    if (!t._gameObject._activeSelf) { return false; }
                    t = t._parent;
                }
                return true;
            }
        }

        // True when the object is in the live scene (not a prefab, not destroyed) and active in hierarchy.
        internal bool IsLiveActive
        {
            get
            {
                if (_destroyed) { return false; }
                Transform t = _transform;
                while (true)
                {
                    if (!t._gameObject._activeSelf) { return false; }
                    if (t._parent == null) { return !t._gameObject._prefab; }
                    t = t._parent;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) { return; }
            _activeSelf = value;
            Engine.UpdateState(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (_destroyed) { throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it."); }
            if (componentType == typeof(Transform)) { return _transform; }
            if (componentType == typeof(RectTransform))
            {
                return _transform as RectTransform ?? ReplaceTransform();
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            Engine.UpdateState(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            Engine.Register(component);
        }

        private RectTransform ReplaceTransform()
        {
            Transform old = _transform;
            RectTransform rect = new RectTransform();
            rect._gameObject = this;
            rect._localPosition = old._localPosition;
            rect._anchoredPosition = new Vector2(old._localPosition.x, old._localPosition.y);
            rect._localRotation = old._localRotation;
            rect._localScale = old._localScale;
            rect._parent = old._parent;
            rect._children = old._children;
            foreach (Transform child in rect._children)
            {
                child._parent = rect;
            }
            if (old._parent != null)
            {
                int index = old._parent._children.IndexOf(old);
                old._parent._children[index] = rect;
            }
            _components[0] = rect;
            _transform = rect;
            old._destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            Component found = GetComponent(typeof(T));
            return found == null ? default(T) : (T)(object)found;
        }

        /// <summary>
        /// Only destroyed components are skipped; this GameObject's own destroyed state is not
        /// checked. Unity throws MissingReferenceException when a destroyed GameObject is used this
        /// way.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c)) { return c; }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && c.GetType().Name == type) { return c; }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in _components)
            {
                if (!c._destroyed && c is T) { result.Add((T)(object)c); }
            }
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c)) { result.Add(c); }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component found = GetComponentInChildren(typeof(T), includeInactive);
            return found == null ? default(T) : (T)(object)found;
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(_transform, type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(_transform, typeof(T), includeInactive, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++) { result[i] = (T)(object)found[i]; }
            return result;
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(_transform, type, includeInactive, found, false);
            return found.ToArray();
        }

        private static void Collect(Transform t, Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !t._gameObject.activeInHierarchy) { return; }
            foreach (Component c in t._gameObject._components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly) { return; }
                }
            }
            foreach (Transform child in t._children.ToArray())
            {
                Collect(child, type, includeInactive, found, firstOnly);
                if (firstOnly && found.Count > 0) { return; }
            }
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            Component found = GetComponentInParent(typeof(T), includeInactive);
            return found == null ? default(T) : (T)(object)found;
        }

        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t._gameObject.activeInHierarchy) { continue; }
                Component c = t._gameObject.GetComponent(type);
                if (c != null) { return c; }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t._gameObject.activeInHierarchy) { continue; }
                result.AddRange(t._gameObject.GetComponents<T>());
            }
            return result.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = _transform; t != null; t = t._parent)
            {
                received |= Messages.Send(t._gameObject, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in GetComponentsInChildren<Transform>(false))
            {
                received |= Messages.Send(t._gameObject, methodName, parameter);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Each object's name is compared as a whole string, so a name containing '/' matches only
        /// an object literally named that way. Unity's GameObject.Find treats '/' as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.RootObjects)
            {
                GameObject found = FindIn(root.transform, name);
                if (found != null) { return found; }
            }
            return null;
        }

        private static GameObject FindIn(Transform t, string name)
        {
            if (!t._gameObject._activeSelf) { return null; }
            if (t._gameObject.name == name) { return t._gameObject; }
            foreach (Transform child in t._children)
            {
                GameObject found = FindIn(child, name);
                if (found != null) { return found; }
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            MeshFilter filter = go.AddComponent<MeshFilter>();
            filter.sharedMesh = Mesh.Primitive(type);
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Plane:
                case PrimitiveType.Quad: go.AddComponent<MeshCollider>(); break;
                default: go.AddComponent<BoxCollider>(); break;
            }
            return go;
        }

        internal override void DestroyNow()
        {
            Engine.DestroyGameObject(this);
        }
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    /// <summary>
    /// This derives directly from Exception. Unity's MissingReferenceException and UnityException
    /// derive from SystemException, so a catch on SystemException will not catch these.
    /// </summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
