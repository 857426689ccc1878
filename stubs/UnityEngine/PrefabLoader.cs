// Stand-in for the Unity engine (UnityEngine): reads a prefab view (Resources/<path>.prefab.json) into a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// { "name": "YesNo", "active": true, "tag": "..", "components": [ { "type": "PopUpYesNo", "enabled": true,
    /// "fields": { "someInt": 3, "message": "@Message#Text", "icon": "Icons/Sword" } } ], "children": [ ... ] }.
    /// "@path#Type" points into the view ("@." the root, "#GameObject" the object itself); a plain string
    /// for an asset field loads it from Resources. A UnityEvent field takes persistent calls:
    /// [ { "target": "@path#Type", "method": "Name", "arg": value } ].
    /// </summary>
    internal static class PrefabLoader
    {
        /// <summary>
        /// Prefabs are built here from JSON. Build creates the object tree and sets plain values at
        /// once. References starting with "@" and UnityEvent persistent calls are queued in links
        /// and resolved by Load against the finished tree, so a reference may name an object
        /// defined later in the file.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject Load(string file, string name)
        {
            var root = JObject.Parse(File.ReadAllText(file));
            var links = new List<Action<GameObject>>();
            GameObject go = Build(root, null, links);
            if (root["name"] == null) go.name = name;
            foreach (Action<GameObject> link in links) link(go);
            return go;
        }

        private static GameObject Build(JObject node, Transform parent, List<Action<GameObject>> links)
        {
            var go = new GameObject((string)node["name"] ?? "GameObject", false);
            go._activeSelf = (bool?)node["active"] ?? true;
            go.tag = (string)node["tag"] ?? go.tag;
            go.layer = (int?)node["layer"] ?? 0;
            if (parent != null)
            {
                go.transform._parent = parent;
                parent._children.Add(go.transform);
            }
            foreach (JObject c in node["components"] ?? new JArray())
            {
                string typeName = (string)c["type"];
                Type type = Resources.FindType(typeName) ?? throw new InvalidDataException("Unknown component type " + typeName + " in view " + go.name);
                Component component = go.AddComponent(type);
                if (component is Behaviour b && c["enabled"] != null) b.enabled = (bool)c["enabled"];
                foreach (JProperty f in (c["fields"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>()) Set(component, f.Name, f.Value, links);
            }
            foreach (JObject child in node["children"] ?? new JArray()) Build(child, go.transform, links);
            return go;
        }

        private static void Set(object target, string member, JToken value, List<Action<GameObject>> links)
        {
            FieldInfo field = null;
            PropertyInfo property = null;
            for (Type t = target.GetType(); t != null && field == null && property == null; t = t.BaseType)
            {
                field = t.GetField(member, Members | BindingFlags.DeclaredOnly);
                property = field == null ? t.GetProperty(member, Members | BindingFlags.DeclaredOnly) : null;
            }
            // A member that the view names but the component lacks stops the whole load with
            // InvalidDataException, whereas Unity skips serialized data for fields that no longer
            // exist.
            if (field == null && property?.CanWrite != true) throw new InvalidDataException("No field " + member + " on " + target.GetType().Name);
            Type type = field?.FieldType ?? property.PropertyType;
            Action<object> assign = v => { if (field != null) field.SetValue(target, v); else property.SetValue(target, v); };
            if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type))
            {
                // Persistent calls: [ { "target": "@path#Type", "method": "Name", "arg": value } ].
                links.Add(root => ((UnityEngine.Events.UnityEventBase)(field?.GetValue(target) ?? property.GetValue(target)))._calls.AddRange(value.Select(c => new UnityEngine.Events.PersistentCall { target = (Object)Resolve(root, c["target"], typeof(Component)), method = (string)c["method"], argument = c["arg"]?.ToObject<object>() })));
            }
            else if (value.Type == JTokenType.String && ((string)value).StartsWith("@") || value is JArray a && a.Any(x => x.Type == JTokenType.String && ((string)x).StartsWith("@")))
            {
                links.Add(root => assign(Resolve(root, value, type)));
            }
            else
            {
                assign(value.ToObject(type, JsonSerializer.Create(Resources.Settings)));
            }
        }

        private static object Resolve(GameObject root, JToken value, Type type)
        {
            if (value is JArray array)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                object[] items = array.Select(v => Resolve(root, v, element)).ToArray();
                if (type.IsArray)
                {
                    Array result = Array.CreateInstance(element, items.Length);
                    for (int i = 0; i < items.Length; i++) result.SetValue(items[i], i);
                    return result;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            string reference = ((string)value).Substring(1);
            int hash = reference.IndexOf('#');
            string path = hash < 0 ? reference : reference.Substring(0, hash);
            Transform t = path == "." || path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null) throw new InvalidDataException("No object " + path + " in view " + root.name);
            Type wanted = hash < 0 ? type : Resources.FindType(reference.Substring(hash + 1));
            if (wanted == typeof(GameObject)) return t.gameObject;
            return t.gameObject.GetComponent(wanted);
        }
    }
}
