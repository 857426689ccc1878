using UnityEngine;
using UnityEngine.UI;

public static partial class MainMenuScene
{
    /// <summary>
    /// The gambling machine (GamblingMachine menu): the machine with its Back button; and the main
    /// menu's button to the machine.
    /// </summary>
    private static MenuHolder GamblingMachine(GameObject canvas)
    {
        // Hidden until the menu is entered: the machine's OnEnable tells of a full inventory.
        var root = FirstScene.Child(canvas, "GamblingMachine");
        root.SetActive(false);
        var holder = root.AddComponent<GamblingMachineHolder>();
        holder.menuName = MenuHolder.Menus.GamblingMachine;
        holder.holderObject = root;
        var back = FirstScene.Button(root, "Back", () => Object.FindObjectOfType<MenusNavigator>().ChangeToPreviousState());
        Machine(root, back).gameObject.SetActive(true);

        FirstScene.Button(canvas, "MachineButton", () => Object.FindObjectOfType<MenusNavigator>().ChangeState("GamblingMachine"));
        return holder;
    }

    /// <summary>
    /// A gambling machine under root (the main menu's, and Phase4's after the rewards), left
    /// inactive: the machine that a touch starts (its button, rarity ball, aura, reward and count;
    /// the reveal's clip ends with EventImplementation), the player's battle points, the codex, the
    /// reward's description and its link; back is what the machine keeps off while it draws.
    /// </summary>
    internal static GiftMachine Machine(GameObject root, Button back)
    {
        var money = FirstScene.Child(root, "BattlePoints");
        money.SetActive(false);
        var display = money.AddComponent<RessourcesDisplay>();
        display.type = RessourcesDisplay.RessourceType.BattlePoint;
        display.valueText = money.AddComponent<Text>();
        money.SetActive(true);

        var go = FirstScene.Child(root, "Machine");
        go.SetActive(false);
        var machine = go.AddComponent<GiftMachine>();
        machine.price = 50;
        machine.loot = true;
        machine.moneyDisplay = display;
        machine.machineAnimator = go.AddComponent<Animator>();
        machine.machineAnimator.OnClipEnd("Start", 3f, () => machine.EventImplementation());
        machine.rdyButton = Resources.Load<Sprite>("GamblingMachine/ButtonReady");
        machine.pushedButton = Resources.Load<Sprite>("GamblingMachine/ButtonPushed");
        machine.button = FirstScene.Child(go, "Button").AddComponent<SpriteRenderer>();
        machine.auraRenderer = FirstScene.Child(go, "Aura").AddComponent<SpriteRenderer>();
        machine.displayedBall = FirstScene.Child(go, "Ball").AddComponent<SpriteRenderer>();
        machine.uselessBall = Resources.Load<Sprite>("GamblingMachine/UselessBall");
        machine.commonBall = Resources.Load<Sprite>("GamblingMachine/CommonBall");
        machine.rareBall = Resources.Load<Sprite>("GamblingMachine/RareBall");
        machine.fantasticBall = Resources.Load<Sprite>("GamblingMachine/FantasticBall");
        machine.legendaryBall = Resources.Load<Sprite>("GamblingMachine/LegendaryBall");
        var treasure = FirstScene.Child(go, "Treasure");
        machine.tresureRenderer = treasure.AddComponent<Image>();
        machine.runeAvatarRenderer = FirstScene.Child(treasure, "RuneAvatar").AddComponent<Image>();
        machine.countTxt = FirstScene.Child(go, "Count").AddComponent<Text>();

        machine.backButton = back;
        machine.codexButton = FirstScene.Button(root, "Codex", machine.DisplayChestContent);
        machine.itemDescriptionDetails = MachineDescription(root);
        var link = FirstScene.Child(root, "Link");
        machine.itemDescriptionButton = link.AddComponent<GiftMachineDescription>();
        machine.itemDescriptionButton.canvasGroup = link.AddComponent<CanvasGroup>();
        link.AddComponent<Button>().onClick.AddListener(machine.itemDescriptionButton.OnClick);
        return machine;
    }

    /// <summary>
    /// The drawn item's description: an equipment's card (name, main stat, power, its arrow and
    /// difference against the current spirit's, the max mark) or another item's name and text.
    /// </summary>
    private static MachineItemDescription MachineDescription(GameObject root)
    {
        var panel = FirstScene.Child(root, "Description");
        var description = panel.AddComponent<MachineItemDescription>();
        description.icon = FirstScene.Child(panel, "Icon").AddComponent<Image>();
        description.borderIcon = FirstScene.Child(panel, "Border").AddComponent<Image>();
        description.spiritRuneBg = FirstScene.Child(panel, "RuneBackground").AddComponent<Image>();
        description.equipmentPanel = FirstScene.Child(panel, "Equipment");
        description.equipmentNameTxt = FirstScene.Child(description.equipmentPanel, "Name").AddComponent<Text>();
        description.mainStatTxt = FirstScene.Child(description.equipmentPanel, "MainStat").AddComponent<Text>();
        description.powerTxt = FirstScene.Child(description.equipmentPanel, "Power").AddComponent<Text>();
        description.arrowImg = FirstScene.Child(description.equipmentPanel, "Arrow").AddComponent<Image>();
        description.powerDifferenceTxt = FirstScene.Child(description.equipmentPanel, "Difference").AddComponent<Text>();
        description.maxPowerObj = FirstScene.Child(description.equipmentPanel, "Max");
        description.descriptionPanel = FirstScene.Child(panel, "Other");
        description.itemNameTxt = FirstScene.Child(description.descriptionPanel, "Name").AddComponent<Text>();
        description.descriptionTxt = FirstScene.Child(description.descriptionPanel, "Text").AddComponent<Text>();
        description.equipmentPanel.SetActive(false);
        description.descriptionPanel.SetActive(false);
        return description;
    }
}
