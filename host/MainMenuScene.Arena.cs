/*
 * Builds the arena lobby of the main menu scene in code. Arena makes the energy manager if none
 * exists, a main-menu button to the Arena state, and the PhasePre0Manager with its initial, rank,
 * boss event, arena, jinrai selector and stats panels, each button wired to a manager method.
 * ArenaPanel and JinraiSelector fill the same manager, and their slot buttons capture a per-slot
 * index. Polygon places the stats polygon's corners. Serialized writes private instance fields by
 * name through reflection.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Main Menu": the arena lobby (PhasePre0Manager) and its panels, the main menu's arena button,
/// and the player's energy (one EnergyMgr, kept across scenes, made at the first load).
/// </summary>
public static partial class MainMenuScene
{
    /// <summary>
    /// The manager is returned as a MenuHolder, with menuName Arena and holderObject set to its own
    /// root.
    /// </summary>
    private static MenuHolder Arena(GameObject canvas)
    {
        Energy();
        // The navigator is looked up on each click, not at build time, so it only needs to exist
        // by then.
        FirstScene.Button(canvas, "ArenaButton", () => Object.FindObjectOfType<MenusNavigator>().ChangeState("Arena"));

        var root = FirstScene.Child(canvas, "Arena");
        var manager = root.AddComponent<PhasePre0Manager>();
        manager.menuName = MenuHolder.Menus.Arena;
        manager.holderObject = root;
        manager.mainCanvas = canvas.GetComponent<Canvas>();
        manager.background = FirstScene.Child(root, "Background").AddComponent<Image>();
        manager.bgAreana = new Sprite { name = "Arena/Background" };
        manager.bgBossEvent = new Sprite { name = "Arena/BossEvent" };
        manager.blackscreen = FirstScene.Child(root, "Blackscreen").AddComponent<Image>();

        manager.initial = FirstScene.Child(root, "Initial");
        FirstScene.Button(manager.initial, "Arena", manager.OpenArena);
        manager.rankButton = FirstScene.Button(manager.initial, "Rank", manager.OpenRank);
        manager.trainningButton = FirstScene.Button(manager.initial, "Training", manager.OpenFriendDuel);
        manager.bossMode = FirstScene.Button(manager.initial, "BossMode", manager.OpenBossEvent);
        manager.initialBackButton = FirstScene.Button(manager.initial, "Back", manager.BackToMainMenu);
        // The event button is the boss mode button's object, so one object serves both fields.
        manager.eventButton = manager.bossMode.gameObject;

        manager.rank = FirstScene.Child(root, "Rank");
        FirstScene.Button(manager.rank, "Back", manager.CloseRank);
        manager.bossEvent = FirstScene.Child(root, "BossEvent");
        // Back from the boss event calls CloseArena, the same method as the arena panel's Back.
        FirstScene.Button(manager.bossEvent, "Back", manager.CloseArena);

        ArenaPanel(manager, FirstScene.Child(root, "Arena"));
        JinraiSelector(manager, FirstScene.Child(root, "JinraiSelector"));
        manager.statsParent = FirstScene.Child(root, "Stats");
        manager.polygonStat = Polygon(FirstScene.Child(manager.statsParent, "Polygon"));
        return manager;
    }

    /// <summary>
    /// Made once, at the first load of the scene; it stays across scenes.
    /// </summary>
    private static void Energy()
    {
        // A reload finds the existing instance and keeps it, so only the first load creates one.
        if (EnergyMgr.instance != null)
        {
            return;
        }
        // The tracker must already be an object when AddComponent returns, since its settings are
        // written into it right away.
        var energy = new GameObject("EnergyMgr").AddComponent<EnergyMgr>();
        // The tracker's serialized settings: 5 energy at most, 1 back every 30 minutes.
        Serialized(energy.tracker, "_maxEnergy", 5);
        Serialized(energy.tracker, "_recoverEnergyPoints", 1);
        // 1800 seconds is the 30 minutes.
        Serialized(energy.tracker, "_recoverEnergyTime", 1800f);
    }

    private static void ArenaPanel(PhasePre0Manager manager, GameObject arena)
    {
        manager.arena = arena;
        // The spirit selection holds a link back to the manager.
        var selection = arena.AddComponent<PhasePre0SpiritSelection>();
        selection.manager = manager;
        selection.spiritImage = FirstScene.Child(arena, "SpiritImage").AddComponent<Image>();
        selection.affinityIcon = FirstScene.Child(arena, "Affinity").AddComponent<Image>();
        selection.affinityName = FirstScene.Child(selection.affinityIcon.gameObject, "Name").AddComponent<Text>();

        var tiles = FirstScene.Child(arena, "Spirits");
        selection.tilesParent = tiles.transform;
        var tile = FirstScene.Child(tiles, "Tile");
        // The tile is a hidden template: its own Image is the background, and its highlight starts
        // disabled.
        tile.SetActive(false);
        tile.AddComponent<Image>();
        tile.AddComponent<Button>();
        selection.tileTemplate = tile.AddComponent<PhasePre0SpiritLiteInfo>();
        selection.tileTemplate.background = tile.GetComponent<Image>();
        selection.tileTemplate.skin = FirstScene.Child(tile, "Skin").AddComponent<Image>();
        selection.tileTemplate.highlight = FirstScene.Child(tile, "Highlight").AddComponent<Image>();
        selection.tileTemplate.highlight.enabled = false;

        var current = FirstScene.Child(arena, "CurrentSpirit");
        manager.currentSpiritSkin = FirstScene.Child(current, "Skin").AddComponent<Image>();
        manager.currentSpiritName = FirstScene.Child(current, "Name").AddComponent<Text>();

        var jinrais = FirstScene.Child(arena, "Jinrais");
        manager.jinraisAnchors = new RectTransform[3];
        manager.jinraiButtons = new Button[3];
        // Three slots, named Slot1 to Slot3. The copy slot is made inside the loop so each lambda
        // keeps its own index 0, 1 or 2, instead of the loop variable's final value 3.
        for (int i = 0; i < 3; i++)
        {
            int slot = i;
            manager.jinraiButtons[i] = FirstScene.Button(jinrais, "Slot" + (i + 1), () => manager.OpenJinraisSelector(slot));
            manager.jinraisAnchors[i] = manager.jinraiButtons[i].gameObject.AddComponent<RectTransform>();
            selection.jinraiIcons[i] = FirstScene.Child(manager.jinraiButtons[i].gameObject, "Icon").AddComponent<Image>();
        }
        manager.emptyJinraiWarning = FirstScene.Child(jinrais, "Warning").AddComponent<RectTransform>();

        manager.manageSpiritButton = FirstScene.Button(arena, "Manage", manager.OnManageClick);
        manager.startButton = FirstScene.Button(arena, "Start", manager.OnStartClick);
        manager.startButtonText = FirstScene.Child(manager.startButton.gameObject, "Text").AddComponent<Text>();
        manager.arenaBackButton = FirstScene.Button(arena, "Back", manager.CloseArena);
        // The Help button is not kept in a field.
        FirstScene.Button(arena, "Help", manager.OnHelpClick);
    }

    private static void JinraiSelector(PhasePre0Manager manager, GameObject panel)
    {
        manager.jinraiSelector = panel;
        var selector = panel.AddComponent<PhasePre0JinraisSelection>();
        for (int i = 0; i < 3; i++)
        {
            int slot = i;
            // A slot click first clears the current link and then links the clicked slot, index 0
            // to 2.
            var button = FirstScene.Button(panel, "Slot" + (i + 1), () => { selector.ResetLink(); selector.LinkSymbol(slot); });
            selector.jinRaiChosen[i] = new PhasePre0JinraisSelection.JinraiSlot { link = FirstScene.Child(button.gameObject, "Link") };
            selector.jinraiLocker[i] = new PhasePre0JinraisSelection.JinraiLocker { lockObject = FirstScene.Child(button.gameObject, "Lock") };
            // Every lock starts hidden.
            selector.jinraiLocker[i].lockObject.SetActive(false);
        }
        selector.jinraisParent = FirstScene.Child(panel, "Jinrais").transform;
        // The template has an empty click handler and is hidden.
        selector.jinraiTemplate = FirstScene.Button(panel, "JinraiTemplate", () => { });
        selector.jinraiTemplate.gameObject.SetActive(false);
        // OK closes the selector with true and Cancel with false.
        FirstScene.Button(panel, "OK", () => manager.CloseJinraisSelector(true));
        FirstScene.Button(panel, "Cancel", () => manager.CloseJinraisSelector(false));
    }

    private static PolygonStat Polygon(GameObject obj)
    {
        var polygon = obj.AddComponent<PolygonStat>();
        polygon.meshFilter = obj.AddComponent<MeshFilter>();
        polygon.meshRenderer = obj.AddComponent<MeshRenderer>();
        polygon.timeToChange = 0.5f;
        polygon.zero = FirstScene.Child(obj, "Zero").AddComponent<RectTransform>();
        // One corner per element of maxPoints, evenly spaced on a circle of radius 100 and
        // starting at the top, at angle π/2 + i·2π/n. For example, with n = 5, corner 0 is at (0,
        // 100) and corner 1 at 162°, about (-95.1, 30.9).
        for (int i = 0; i < polygon.maxPoints.Length; i++)
        {
            float angle = Mathf.PI / 2 + i * 2 * Mathf.PI / polygon.maxPoints.Length;
            polygon.maxPoints[i] = FirstScene.Child(obj, "Max" + i).AddComponent<RectTransform>();
            polygon.maxPoints[i].anchoredPosition = new Vector2(100 * Mathf.Cos(angle), 100 * Mathf.Sin(angle));
        }
        return polygon;
    }

    private static void Serialized(object target, string field, object value)
    {
        // Looks up a non-public instance field by exact name on the target's runtime type. Private
        // fields declared on a base class are not found. GetField returns null when no field
        // matches, and calling SetValue on that null throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
