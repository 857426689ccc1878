using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// "Main Menu": the pop-ups' canvas, the menus' navigator and each menu it switches between.
/// A menu's holder is built by its own method (in a file MainMenuScene.&lt;Menu&gt;.cs), listed in
/// menuBuilders; each gets the canvas and returns the holder that the navigator drives.
/// </summary>
public static partial class MainMenuScene
{
    private static readonly List<Func<GameObject, MenuHolder>> menuBuilders = new List<Func<GameObject, MenuHolder>>
    {
        MainMenu,
        UserProfile,
        Arena,
        PVE,
        Shop,
        Tower,
        Armory,
        GamblingMachine,
    };

    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        new GameObject("PopUpManager").AddComponent<PopUpManager>();

        var root = new GameObject("MenusNavigator");
        root.SetActive(false);
        var navigator = root.AddComponent<MenusNavigator>();
        navigator.ressources = FirstScene.Child(canvas, "Ressources").AddComponent<Canvas>();
        navigator.menuLoader = FirstScene.Child(canvas, "MenuLoader");
        for (int i = 0; i < navigator.cameras.Length; i++)
        {
            navigator.cameras[i].camera = new GameObject("Camera" + i).AddComponent<Camera>();
            navigator.cameras[i].isMain = i == 0;
        }
        var menus = new List<MenuHolder>();
        foreach (var build in menuBuilders)
        {
            menus.Add(build(canvas));
        }
        navigator.menus = menus.ToArray();
        MainMenuObjects(canvas, navigator);
        BossEvent(canvas);
        Mail(canvas);
        Quests(canvas);
        root.SetActive(true);
    }
}
