using System;

/// <summary>
/// Switches scene the way the menus do (SceneLoader underneath, no fade here): dataAction runs
/// while switching, callback(userState) once the new scene has started. No loader object is made
/// here (instance stays null), so scene loads reach scripts through the engine's OnLevelWasLoaded.
/// </summary>
public class SmoothSceneLoader
{
    public static SmoothSceneLoader instance;

    public event Action<int> sceneLoaded;

    private static string _targetScene = string.Empty;

    public static void SwitchToScene(string scene, Action<object> callback, float callBackDelay = 0f, object userState = null, Action dataAction = null)
    {
        _targetScene = scene;
        SceneLoader.Load(scene, callback, callBackDelay, userState, dataAction, () => _targetScene = string.Empty);
    }

    /// <summary>
    /// The scene being switched to, empty when no switch is running.
    /// </summary>
    public static string GetTargetScene()
    {
        return _targetScene;
    }
}
