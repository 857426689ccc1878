// Stand-in for the Unity engine (UnityEngine): GameObject, its components, active state, tags and Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _inScene;
        internal bool _dontDestroy;
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Gives whichever scene is active, not the scene the object belongs to as in Unity.
        /// </summary>
        public Scene scene { get { return SceneManager.GetActiveScene(); } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        // inScene false: an asset (a view read by Resources), which gets no messages until instantiated.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object gets a RectTransform here, whereas Unity gives a new GameObject a plain
            // Transform.
            transform = new RectTransform { _go = this };
            _components.Add(transform);
            if (inScene)
            {
                _inScene = true;
                EngineLoop._objects.Add(this);
            }
        }

        internal GameObject(GameObject source, Dictionary<object, object> map)
        {
            name = source.name;
            tag = source.tag;
            layer = source.layer;
            _activeSelf = source._activeSelf;
            map[source] = this;
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform._children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Tree()) yield return go;
            }
        }

        // An asset tree (or a copy) joins the scene: it is registered and, if active, woken.
        internal void EnterScene()
        {
            foreach (GameObject go in Tree())
            {
                go._inScene = true;
                EngineLoop._objects.Add(go);
            }
            if (activeInHierarchy) Activate();
        }

        internal void Activate()
        {
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed && activeInHierarchy) mb.Wake();
                else if (c is Animator animator && !animator._destroyed && activeInHierarchy) animator.Activated();
            }
            foreach (Transform child in transform._children.ToArray())
            {
                if (child.gameObject._activeSelf && activeInHierarchy) child.gameObject.Activate();
            }
        }

        internal void Deactivate()
        {
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    EngineLoop.StopCoroutines(mb, null);
                    if (mb._awoken && mb.enabled) EngineLoop.Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in transform._children.ToArray())
            {
                if (child.gameObject._activeSelf) child.gameObject.Deactivate();
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = _inScene && activeInHierarchy;
            _activeSelf = value;
            bool now = _inScene && activeInHierarchy;
            if (was && !now) Deactivate();
            else if (!was && now) Activate();
        }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            if (_inScene && activeInHierarchy) Deactivate();
            if (transform._parent != null) transform._parent._children.Remove(transform);
            DestroyTree();
        }

        private void DestroyTree()
        {
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed && mb._awoken && _inScene) EngineLoop.Call(mb, "OnDestroy");
                if (c is MonoBehaviour m) EngineLoop.Forget(m);
                c._destroyed = true;
            }
            EngineLoop._objects.Remove(this);
            _destroyed = true;
            foreach (Transform child in transform._children.ToArray()) child.gameObject.DestroyTree();
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return transform;
            foreach (RequireComponent r in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null) AddComponent(t);
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._go = this;
            _components.Add(c);
            if (c is MonoBehaviour mb && _inScene && activeInHierarchy) mb.Wake();
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        private static bool Live(Component c, Type type) { return !c._destroyed && type.IsInstanceOfType(c); }

        public Component GetComponent(Type type) { return _components.FirstOrDefault(c => Live(c, type)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }


        public Component[] GetComponents(Type type) { return _components.Where(c => Live(c, type)).ToArray(); }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform._children) Collect(child.gameObject, type, includeInactive, found);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        /// <summary>
        /// includeInactive is ignored and inactive parents are searched too; Unity without
        /// includeInactive skips inactive objects, so GetComponentInParent here can return a
        /// component Unity would not.
        /// </summary>
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            for (Transform t = transform; t != null; t = t._parent) found.AddRange(t.gameObject.GetComponents(type));
            return found.ToArray();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component GetComponentInParent(Type type) { return GetComponentsInParent(type).FirstOrDefault(); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        /// <summary>
        /// A tag that is not defined simply compares false here; Unity reports an error for an
        /// undefined tag.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed) received |= EngineLoop.Call(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        private static IEnumerable<GameObject> Active()
        {
            return EngineLoop._objects.ToArray().Where(go => !go._destroyed && go.activeInHierarchy);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Active().Where(go => go.transform._parent == null && go.name == first))
                {
                    if (slash < 0) return root;
                    Transform t = root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Active().FirstOrDefault(go => go.name == name);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Active().FirstOrDefault(go => go.tag == tag); }

        public static GameObject[] FindGameObjectsWithTag(string tag) { return Active().Where(go => go.tag == tag).ToArray(); }
    }
}
