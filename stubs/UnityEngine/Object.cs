// Stand-in for the Unity engine (UnityEngine): base Object, Instantiate (deep copy of a tree), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's serializer, Instantiate here copies objects by reflection. CloneTree rebuilds
    /// a GameObject tree component by component, and FixFields then points each copy's fields at
    /// the copies made in the same call. Destroy is queued to EngineLoop, and FindObjectsOfType
    /// scans EngineLoop's object list.
    /// </summary>
    public class Object
    {
        private static int _nextId;
        internal int _id = ++_nextId;
        internal bool _destroyed;
        private string _name = string.Empty;

        public virtual string name { get { return _name; } set { _name = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }

        public override int GetHashCode() { return _id; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        internal Object ShallowCopy()
        {
            // MemberwiseClone copies every field, including private ones not marked for
            // serialization, unlike Unity's Instantiate, which leaves such fields at their initial
            // values in the copy.
            var copy = (Object)MemberwiseClone();
            copy._id = ++_nextId;
            copy._destroyed = false;
            return copy;
        }

        // Engine state of a fresh copy (lists of its own, not started...).
        internal virtual void OnCloned() { }

        public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }

        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = original.ShallowCopy();
                asset.name = original.name + "(Clone)";
                map[original] = asset;
                asset.OnCloned();
                FixFields(asset, map);
                if (asset is ScriptableObject so) so.Enable();
                return asset;
            }
            GameObject copy = CloneTree(source, map, null);
            copy.name = source.name + "(Clone)";
            foreach (object c in map.Values.ToList()) if (c is Component) FixFields(c, map);
            if (parent != null) copy.transform.SetParentSilently(parent, worldStays);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (parent == null || parent.gameObject._inScene) copy.EnterScene();
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, Transform parent)
        {
            var go = new GameObject(source, map);
            foreach (Component c in source._components)
            {
                var cc = (Component)c.ShallowCopy();
                cc._go = go;
                cc.OnCloned();
                go._components.Add(cc);
                map[c] = cc;
                if (cc is Transform t)
                {
                    go.transform = t;
                    t._parent = parent;
                }
            }
            foreach (Transform child in source.transform._children)
            {
                go.transform._children.Add(CloneTree(child.gameObject, map, go.transform).transform);
            }
            return go;
        }

        private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Points the fields of a copy at the copies made in the same Instantiate.
        private static void FixFields(object obj, Dictionary<object, object> map)
        {
            for (Type t = obj.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(obj);
                    object copy = CopyValue(value, map);
                    if (!ReferenceEquals(copy, value)) f.SetValue(obj, copy);
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                var a = (Array)array.Clone();
                map[value] = a;
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (value is UnityEventBase e)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(type);
                copy._calls = (List<UnityEngine.Events.PersistentCall>)CopyValue(e._calls, map);
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Namespace?.StartsWith("System") != true)
            {
                object copy = _memberwiseClone.Invoke(value, null);
                map[value] = copy;
                FixFields(copy, map);
                return copy;
            }
            // Other collections are not serialized by the engine: the copy gets a new empty one.
            if (value is IEnumerable && type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
            return value;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored, so assets are destroyed as readily as scene
            // objects, unlike Unity, which refuses to destroy an asset unless that flag is true.
            if (!IsNull(obj)) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { _destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform._parent == null) go._dontDestroy = true;
            else Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineLoop._objects)
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go._components)
                {
                    if (type.IsInstanceOfType(c) && !c._destroyed) found.Add(c);
                }
            }
            return found.ToArray();
        }
    }
}
