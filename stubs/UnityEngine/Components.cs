// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, Transform and RectTransform as plain values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go?.transform; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }

        public override string name
        {
            get { return _go != null ? _go.name : base.name; }
            set { if (_go != null) _go.name = value; else base.name = value; }
        }

        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component[] GetComponents(Type type) { return _go.GetComponents(type); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return _go.GetComponentInChildren(type, includeInactive); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return _go.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type type) { return _go.GetComponentInParent(type); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return _go.GetComponentsInParent<T>(includeInactive); }
        public bool CompareTag(string tag) { return _go.CompareTag(tag); }
        public void SendMessage(string methodName) { _go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _go.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { _go.SendMessage(methodName, options); }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            if (this is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'.");
                return;
            }
            if (this is MonoBehaviour mb && _go != null && _go._inScene)
            {
                EngineLoop.Forget(mb);
                if (mb._awoken && mb.enabled && _go.activeInHierarchy) EngineLoop.Call(mb, "OnDisable");
                if (mb._awoken) EngineLoop.Call(mb, "OnDestroy");
            }
            _go?._components.Remove(this);
            _destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb._awoken && _go != null && _go._inScene && _go.activeInHierarchy) EngineLoop.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && _go != null && _go.activeInHierarchy; } }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal override void OnCloned() { _children = new List<Transform>(); }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return _children.Count; } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            GameObject go = gameObject;
            bool was = go._inScene && go.activeInHierarchy;
            SetParentSilently(p, worldPositionStays);
            bool now = go._inScene && go.activeInHierarchy;
            if (was && !now) go.Deactivate();
            else if (!was && now) go.Activate();
        }

        internal void SetParentSilently(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
        }

        public Transform GetChild(int index) { return _children[index]; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t._children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }


        /// <summary>
        /// In Unity, root objects have sibling indices among the scene's roots; here a root always
        /// reports 0.
        /// </summary>
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent._children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // Unity reorders root objects in the scene; this stub ignores the call for a root.
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void DetachChildren()
        {
            foreach (Transform child in _children.ToArray()) child.SetParent(null);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

        public void LookAt(Transform target) { LookAt(target.position); }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchors' reference point, so it differs
            // from localPosition unless the anchors sit at the parent's pivot; this stub maps it
            // straight onto localPosition.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

        /// <summary>
        /// Unlike Unity, where stretched anchors add a share of the parent's size, this stub builds
        /// the rect from sizeDelta and pivot alone.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // Unity works out sizeDelta from the anchors so that the final size equals size; this
            // stub writes size into sizeDelta, which matches only when both anchors are the same
            // point.
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size);
        }

    }
}
