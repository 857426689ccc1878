using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes and calls back once the new scene has started. It runs on its own object, kept
/// across loads and made on first use.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    private static SceneLoader _instance;
    private static string _previousScene = string.Empty;

    public static void LoadSceneStatic(string scene, Action<object> callback = null, float callBackDelay = 0f, object userState = null)
    {
        Load(scene, callback, callBackDelay, userState, null, null);
    }

    /// <summary>
    /// The scene that was active before the last load.
    /// </summary>
    public static string GetPreviousSceneName()
    {
        return _previousScene;
    }

    /// <summary>
    /// Loads the scene and runs dataAction once its objects are awake (before they start), then
    /// after the scene's first frame and callBackDelay seconds more, calls callback(userState) and
    /// then loaded.
    /// </summary>
    internal static void Load(string scene, Action<object> callback, float callBackDelay, object userState, Action dataAction, Action loaded)
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("SceneLoader");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<SceneLoader>();
        }

        if (dataAction != null)
        {
            // Once the new scene's objects are awake, before they start.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> awake = null;
            awake = (loadedScene, mode) =>
            {
                SceneManager.sceneLoaded -= awake;
                dataAction();
            };
            SceneManager.sceneLoaded += awake;
        }
        _previousScene = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(scene);
        _instance.StartCoroutine(CallBack(callback, callBackDelay, userState, loaded));
    }

    private static IEnumerator CallBack(Action<object> callback, float callBackDelay, object userState, Action loaded)
    {
        // The scene loads on the next frame; its first frame then runs to its end (menus set up at
        // the end of that frame are in place).
        yield return null;
        yield return null;
        if (callBackDelay > 0f)
        {
            yield return new WaitForSeconds(callBackDelay);
        }
        if (callback != null)
        {
            callback(userState);
        }
        if (loaded != null)
        {
            loaded();
        }
    }
}
