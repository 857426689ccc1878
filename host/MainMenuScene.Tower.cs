using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class MainMenuScene
{
    /// <summary>
    /// The spirits' screen (Tower menu): the roster (a row per spirit from the view
    /// Tower/SpiritItem, in a grid, with the count of those owned), a spirit's details (unlock,
    /// skins, weapon and shield) with its skin selector, and the jinrai panel.
    /// </summary>
    private static MenuHolder Tower(GameObject canvas)
    {
        var holder = FirstScene.Child(canvas, "Tower");
        var manager = holder.AddComponent<SpiritSelectorManager>();
        manager.menuName = MenuHolder.Menus.Tower;
        manager.holderObject = holder;
        manager.itemListPrefab = Resources.Load<GameObject>("Tower/SpiritItem");
        manager.attackListBackground = Resources.Load<Sprite>("Tower/AttackBackground");
        manager.defenseListBackground = Resources.Load<Sprite>("Tower/DefenseBackground");
        manager.magicListBackground = Resources.Load<Sprite>("Tower/MagicBackground");
        manager.lockListBackground = Resources.Load<Sprite>("Tower/LockBackground");

        manager.spiritListObject = FirstScene.Child(holder, "List");
        manager.countUnlockedSpirit = FirstScene.Child(manager.spiritListObject, "Count").AddComponent<Text>();
        var grid = FirstScene.Child(manager.spiritListObject, "Grid");
        manager.spiritGrid = grid.AddComponent<GridLayoutGroup>();
        manager.spiritListScrollParent = (RectTransform)grid.transform;
        manager.listBackButton = FirstScene.Button(manager.spiritListObject, "Back", () => MenusNavigator.ChangeToPreviousStateStatic());

        var details = FirstScene.Child(holder, "Details");
        var detail = details.AddComponent<SpiritSelectorDetails>();
        detail.spiritAvatar = FirstScene.Child(details, "Avatar").AddComponent<Image>();
        detail.spiritName = FirstScene.Child(details, "Name").AddComponent<Text>();
        detail.unlockButton = FirstScene.Button(details, "Unlock", detail.OnUnlockClick);
        detail.buttonWeapon = FirstScene.Button(details, "Weapon", () => detail.OnEquipmentClick(EquipmentType.Weapon));
        detail.buttonShield = FirstScene.Button(details, "Shield", () => detail.OnEquipmentClick(EquipmentType.Shield));
        manager.detailsBackButton = FirstScene.Button(details, "Back", () => SpiritSelectorManager.RequestChangeState(SpiritSelectorManager.SpiritSelectorState.eSpiritList));
        detail.skinSelector = SkinSelector(details, manager);
        FirstScene.Button(details, "Skins", detail.OnSkinsClick);
        manager.spiritDetailsObject = detail;

        var jinrai = FirstScene.Child(holder, "Jinrai");
        manager.jinraiSelector = jinrai.AddComponent<JinraiSelectorManager>();
        return manager;
    }

    /// <summary>
    /// The skins' page of the details: the skin shown and the one in use, arrows, buy (to the
    /// shop's skins), apply and cancel; closing shows the details again.
    /// </summary>
    private static SkinSelector SkinSelector(GameObject details, SpiritSelectorManager manager)
    {
        var panel = FirstScene.Child(details, "SkinSelector");
        var selector = panel.AddComponent<SkinSelector>();
        selector.spiritSelector = manager;
        selector.previousSkin = FirstScene.Child(panel, "Previous").AddComponent<Image>();
        selector.skin = FirstScene.Child(panel, "Skin").AddComponent<Image>();
        selector.locker = FirstScene.Child(panel, "Locker").AddComponent<Image>();
        selector.leftArrow = FirstScene.Button(panel, "Left", selector.PreviousSkin);
        selector.rightArrow = FirstScene.Button(panel, "Right", selector.NextSkin);
        selector.buySkin = FirstScene.Button(panel, "Buy", selector.OnGetCurrentSkin);
        selector.skinCost = FirstScene.Child(selector.buySkin.gameObject, "Cost").AddComponent<Text>();
        selector.applySkin = FirstScene.Button(panel, "Apply", () => selector.Close(false));
        FirstScene.Button(panel, "Cancel", () => selector.Close(true));
        selector.displayer = panel.AddComponent<LayoutElementDisplayer>();
        selector.displayer.objectsToDisplay = new GameObject[0];
        selector.displayer.objectsToHide = new[] { panel };
        panel.SetActive(false);
        return selector;
    }

    /// <summary>
    /// A scene of the older build ("SpiritSelector", "EquipmentSelector") that held one menu: the
    /// main menu's scene, entered at that menu.
    /// </summary>
    private static void BuildAt(MenuHolder.Menus menu)
    {
        Build();
        new GameObject("SceneEntry").AddComponent<SceneEntry>().menu = menu;
    }

    public static void SpiritSelector()
    {
        BuildAt(MenuHolder.Menus.Tower);
    }

    /// <summary>
    /// Enters its menu once the navigator has started (on the main menu).
    /// </summary>
    private class SceneEntry : MonoBehaviour
    {
        public MenuHolder.Menus menu;

        void Start()
        {
            MenusNavigator.ChangeStateStatic(menu);
            Destroy(gameObject);
        }
    }
}
