// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are empty; loading keeps DontDestroyOnLoad objects.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get; internal set; }
        /// <summary>
        /// Always under Assets/Scenes and built from the name, where Unity gives the path the scene
        /// really has.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public bool IsValid() { return name != null; }
        public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return name?.GetHashCode() ?? 0; }
    }

    public static class SceneManager
    {
        internal const string FirstScene = "SplashScreen";
        private static Scene _active = new Scene { name = FirstScene, isLoaded = true };
        private static readonly List<string> _names = new List<string> { FirstScene };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        private class LoadOperation : AsyncOperation
        {
            public string scene;
            public LoadSceneMode mode;

            internal override bool Poll()
            {
                if (!allowSceneActivation)
                {
                    progress = 0.9f;
                    return false;
                }
                Load(scene, mode);
                return true;
            }
        }

        // EngineLoop.Reset: back to the first scene, no handlers.
        internal static void Forget()
        {
            _active = new Scene { name = FirstScene, isLoaded = true };
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() { return _active; }

        /// <summary>Takes effect at the start of the next EngineLoop.Step, like the engine's next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new LoadOperation { scene = sceneName, mode = mode };
            EngineLoop._operations.Add(op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // Unloads nothing: no objects are destroyed and the active scene stays as it is,
            // unlike Unity.
            var op = new AsyncOperation();
            EngineLoop._operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }

        /// <summary>
        /// Indices follow the order in which scenes were first loaded in Single mode, with the
        /// first scene at 0, rather than Unity's build settings; an index out of range becomes a
        /// name such as Scene5 for 5.
        /// </summary>
        private static string NameOf(int index) { return index >= 0 && index < _names.Count ? _names[index] : "Scene" + index; }

        private static void Load(string name, LoadSceneMode mode)
        {
            Scene old = _active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineLoop._objects.ToArray())
                {
                    if (!go._destroyed && go.transform._parent == null && !go._dontDestroy) go.DestroyNow();
                }
                if (!_names.Contains(name)) _names.Add(name);
                _active = new Scene { name = name, buildIndex = _names.IndexOf(name), isLoaded = true };
            }
            Scene loaded = new Scene { name = name, buildIndex = _names.IndexOf(name), isLoaded = true };
            // A handler's exception is logged, as the engine does.
            try { sceneLoaded?.Invoke(loaded, mode); }
            catch (Exception e) { Debug.LogException(e); }
            // Then the engine tells every live script of the new level.
            foreach (GameObject go in EngineLoop._objects.ToArray())
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb._destroyed && mb._awoken) EngineLoop.Call(mb, "OnLevelWasLoaded", loaded.buildIndex);
                }
            }
        }
    }
}
