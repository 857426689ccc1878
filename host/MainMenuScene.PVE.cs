/*
 * Builds the adventure menu's holder: a StageStarter on the PVE child, with the stage panel's name
 * and stars texts, and a map of three stage slots under one floor. Each slot gets its StageInfo,
 * an Image, a StageDisplayer with both slot sprites, one star image per possible star, and a
 * Button wired to the displayer's OnClick. The main menu's Adventure button switches the navigator
 * to this menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class MainMenuScene
{
    /// <summary>
    /// The adventure map (PVE menu): a floor of three stages, a slot each (its stars and its
    /// button), the stage panel that a slot opens; and the main menu's button to the map.
    /// </summary>
    private static MenuHolder PVE(GameObject canvas)
    {
        var holder = FirstScene.Child(canvas, "PVE");
        var starter = holder.AddComponent<StageStarter>();
        starter.menuName = MenuHolder.Menus.PVE;
        starter.holderObject = holder;
        starter.stagePanel = FirstScene.Child(holder, "Stage");
        starter.stageName = FirstScene.Child(starter.stagePanel, "Name").AddComponent<Text>();
        starter.stageStars = FirstScene.Child(starter.stagePanel, "Stars").AddComponent<Text>();
        starter.stagePanel.SetActive(false);

        var floor = new PVE.FloorInfo { id = 1, name = "Floor1" };
        var map = FirstScene.Child(holder, "Map");
        // Stars already won, one entry per slot; the loop makes as many stages as there are
        // entries.
        int[] won = { 2, 0, 0 };
        for (int i = 0; i < won.Length; i++)
        {
            // For i = 0 this gives id 1, name Stage1, and 2 of 3 stars won.
            var stage = new StageInfo { id = i + 1, name = "Stage" + (i + 1), parent = floor, stars = new PVE.StarsStatus { current = won[i], total = 3 } };
            floor.childs.Add(stage);
            var slot = FirstScene.Child(map, stage.name);
            slot.AddComponent<Image>();
            var displayer = slot.AddComponent<StageDisplayer>();
            displayer.stageSettings = new MapSetting { type = global::PVE.MapType.Stage, stage = stage };
            displayer.undoneSlot = Resources.Load<Sprite>("Map/UndoneSlot");
            displayer.doneSlot = Resources.Load<Sprite>("Map/DoneSlot");
            displayer.stars = new Image[stage.stars.total];
            for (int s = 0; s < displayer.stars.Length; s++)
            {
                displayer.stars[s] = FirstScene.Child(slot, "Star" + (s + 1)).AddComponent<Image>();
            }
            displayer.slot = slot.AddComponent<Button>();
            displayer.slot.onClick.AddListener(displayer.OnClick);
        }

        // The navigator is looked up each time the button is clicked, not when the menu is built.
        FirstScene.Button(canvas, "Adventure", () => UnityEngine.Object.FindObjectOfType<MenusNavigator>().ChangeState("PVE"));
        return starter;
    }
}
