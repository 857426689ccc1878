// Stand-in for the Unity engine (UnityEngine): Resources reading text, ScriptableObject json and prefab views from the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        private static readonly string[] _textExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };

        // Asset fields in json may name another asset by its Resources path.
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { Converters = { new AssetPathConverter() }, ContractResolver = new DataResolver() };

        // Like the engine's own reader, data objects need no constructor: one without a usable one is made blank.
        private class DataResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override Newtonsoft.Json.Serialization.JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract) contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }
        }

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Forget() { _cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            bool view = typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object);
            string key = (view ? "view" : systemTypeInstance.FullName) + ":" + path;
            if (!_cache.TryGetValue(key, out Object asset) || Object.IsNull(asset))
            {
                asset = Read(Path.Combine(Root, path), systemTypeInstance, view);
                if (asset == null) return null;
                _cache[key] = asset;
            }
            return asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : asset;
        }

        private static Object Read(string file, Type type, bool view)
        {
            string name = Path.GetFileName(file);
            if (view && File.Exists(file + ".prefab.json")) return PrefabLoader.Load(file + ".prefab.json", name);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                if (!File.Exists(file + ".json")) return null;
                ScriptableObject so = ScriptableObject.Create(type);
                // ScriptableObjects are read from a json file with Json.NET, while Unity loads
                // them from its own serialized asset files.
                JsonConvert.PopulateObject(File.ReadAllText(file + ".json"), so, Settings);
                so.name = name;
                so.Enable();
                return so;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string text = _textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                return text == null ? null : new TextAsset(File.ReadAllText(text)) { name = name };
            }
            if (view || type.IsAbstract) return null;
            // Art: a blank placeholder named after the file.
            var art = (Object)Activator.CreateInstance(type, true);
            art.name = name;
            return art;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new Object[0];
            var found = new List<Object>();
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string asset = Path.GetRelativePath(Root, file).Replace('\\', '/');
                asset = asset.EndsWith(".prefab.json") ? asset.Substring(0, asset.Length - 12) : Path.ChangeExtension(asset, null);
                Object o = Load(asset, systemTypeInstance);
                if (o != null && systemTypeInstance.IsInstanceOfType(o) && !found.Contains(o)) found.Add(o);
            }
            return found.ToArray();
        }

        /// <summary>
        /// Does nothing here, while Unity frees the asset from memory; the cache keeps the object,
        /// so a later Load returns the same one.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// Already done, with progress 1, when returned, where Unity's unload runs over later
        /// frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        /// <summary>A type by full name, else by simple name, over all loaded assemblies (UnityEngine.Object types first).</summary>
        public static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out Type type)) return type;
            Type[] all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } }).ToArray();
            type = all.FirstOrDefault(t => t.FullName == name)
                ?? all.Where(t => t.Name == name).OrderBy(t => typeof(Object).IsAssignableFrom(t) ? 0 : 1).FirstOrDefault();
            _types[name] = type;
            return type;
        }

        private class AssetPathConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String) return Load((string)reader.Value, objectType);
                reader.Skip();
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteValue(((Object)value).name); }
        }
    }
}
