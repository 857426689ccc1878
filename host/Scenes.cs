using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part of each scene that the code loads: when a scene loads, its builder makes the
/// objects that the scene holds, wired as the scene wires them (one small builder per scene).
/// </summary>
public static class Scenes
{
    public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
    {
        ["Main Menu"] = MainMenuScene.Build,
        ["SystemFight"] = SystemFightScene.Build,
        ["Phase4"] = Phase4Scene.Build,
        ["Friends"] = FriendsScene.Build,
        ["Designer"] = DesignerScene.Build,
        ["Phase0"] = Phase0Scene.Build,
        ["SpiritSelector"] = MainMenuScene.SpiritSelector,
        ["EquipmentSelector"] = MainMenuScene.EquipmentSelector,
        ["Shop"] = MainMenuScene.ShopScene,
    };

    /// <summary>
    /// Plays a scene by name in the first scene's place, as the engine does (host: --scene NAME).
    /// </summary>
    public static void Play(string name)
    {
        Hook();
        SceneManager.LoadScene(name);
    }

    /// <summary>
    /// Called by FirstScene.Build: each load of a named scene runs its builder.
    /// </summary>
    public static void Hook()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Action build;
            if (builders.TryGetValue(scene.name, out build))
            {
                build();
            }
        };
    }
}
