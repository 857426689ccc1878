/*
 * Builds the main menu's armory in code. An EquipmentSelectorManager on an Armory child of the
 * canvas gets its arrows and row views, two inventory counters bound to the player's weapons and
 * shields, the displayer of the chosen equipment, and the smith. The smith has three slots copied
 * from one view and a bonus points panel. The components point at one another: the displayer holds
 * the manager, and the manager holds the displayer and the smith. EquipmentSelector asks BuildAt
 * for the Armory menu alone.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class MainMenuScene
{
    /// <summary>
    /// The armory (Armory menu): the spirits' rows (view Armory/SpiritItem), the inventory (view
    /// Armory/EquipmentItem) with a counter per kind, the panel of the equipment shown (its stats
    /// from the view Armory/StatSlot, and the forge button), the smith with its three slots (view
    /// Armory/SmithSlot) and its bonus points' panel.
    /// </summary>
    private static MenuHolder Armory(GameObject canvas)
    {
        var holder = FirstScene.Child(canvas, "Armory");
        var manager = holder.AddComponent<EquipmentSelectorManager>();
        manager.menuName = MenuHolder.Menus.Armory;
        manager.holderObject = holder;
        manager.bonusArrow = Resources.Load<Sprite>("Armory/BonusArrow");
        manager.malusArrow = Resources.Load<Sprite>("Armory/MalusArrow");
        // The views are loaded assets, not objects in the scene; the manager keeps the components
        // taken from them.
        manager.spiritItemPrefab = Resources.Load<GameObject>("Armory/SpiritItem").GetComponent<EquipmentSelectorSpiritListItem>();
        manager.spiritList = FirstScene.Child(holder, "Spirits").transform;
        manager.equipmentItemPrefab = Resources.Load<GameObject>("Armory/EquipmentItem").GetComponent<EquipmentSelectorEquipmentItem>();
        var inventory = FirstScene.Child(holder, "Inventory");
        manager.inventory = FirstScene.Child(inventory, "Items").transform;
        // GameManager.instance must exist when the armory is built, since both counters read its
        // lists here.
        manager.weaponLimiter = Limiter(inventory, "Weapons", GameManager.instance.userWeapons);
        manager.shieldLimiter = Limiter(inventory, "Shields", GameManager.instance.userShields);

        var panel = FirstScene.Child(holder, "Equipment");
        var displayer = panel.AddComponent<EquipmentSelectorEquipmentDisplayer>();
        displayer.equipmentManager = manager;
        displayer.equipmentName = FirstScene.Child(panel, "Name").AddComponent<Text>();
        displayer.forgedCount = FirstScene.Child(panel, "Forged").AddComponent<Text>();
        displayer.equipmentImage = FirstScene.Child(panel, "Picture").AddComponent<Image>();
        displayer.statSlotPrefab = Resources.Load<GameObject>("Armory/StatSlot").GetComponent<EquipmentSelectorStatSlot>();
        displayer.statsParent = FirstScene.Child(panel, "Stats").transform;
        // Forge is wired to the displayer, not to the manager.
        displayer.forgeButton = FirstScene.Button(panel, "Forge", displayer.OnForgeClick);
        manager.equipmentDisplayer = displayer;

        var smithObject = FirstScene.Child(holder, "Smith");
        var smith = smithObject.AddComponent<EquipmentSelectorSmith>();
        var slot = Resources.Load<GameObject>("Armory/SmithSlot");
        // All three slots are copies of the same loaded view, named Slot1 to Slot3 under the
        // smith.
        smith.smithSlot1 = SmithSlot(slot, smithObject, 1);
        smith.smithSlot2 = SmithSlot(slot, smithObject, 2);
        smith.smithSlot3 = SmithSlot(slot, smithObject, 3);
        smith.smithLvl = FirstScene.Child(smithObject, "Level").AddComponent<Text>();
        smith.xpFillingBar = FirstScene.Child(smithObject, "XpBar").AddComponent<Image>();
        smith.xpPoints = FirstScene.Child(smithObject, "Xp").AddComponent<Text>();
        smith.xpPointFeedBack = FirstScene.Child(smithObject, "XpGain").AddComponent<Text>();
        // The bonus points panel is made as a child of the smith and is returned hidden.
        var improvement = Improvement(smithObject);
        // The smith object is switched off after its children are built and is not switched on
        // again here. Its Points button is added while it is off.
        smithObject.SetActive(false);
        FirstScene.Button(smithObject, "Points", improvement.Open);
        manager.smith = smith;
        return manager;
    }

    /// <summary>
    /// Each counter is built inactive and switched on after its type, list, text and animator are
    /// set, so ElementLimiter's Awake and OnEnable see them.
    /// </summary>
    private static ElementLimiter Limiter(GameObject parent, string name, UserEquipments equipments)
    {
        var counter = FirstScene.Child(parent, name);
        counter.SetActive(false);
        var limiter = counter.AddComponent<ElementLimiter>();
        limiter.limiterType = ElementLimiter.ElementLimiterType.Equipment;
        limiter.limiterElementSO = equipments;
        limiter.capacityTxt = counter.AddComponent<Text>();
        limiter.limiterAnimator = counter.AddComponent<Animator>();
        counter.SetActive(true);
        return limiter;
    }

    private static EquipmentSmithSlot SmithSlot(GameObject view, GameObject smith, int number)
    {
        // Instantiate copies the view under the smith's transform. The copy's default name, ending
        // in (Clone), is then replaced.
        var slot = Object.Instantiate(view, smith.transform);
        slot.name = "Slot" + number;
        // Returns the EquipmentSmithSlot that the copied view carries, or null if it has none.
        return slot.GetComponent<EquipmentSmithSlot>();
    }

    /// <summary>
    /// The smith's bonus points: a button per bonus (xp, cost, time) with its level, the points
    /// left, more/less, the bonus' level and description now and next, reset, cancel, confirm,
    /// buy points and close. Off until opened.
    /// </summary>
    private static EquipmentSmithImprovement Improvement(GameObject smith)
    {
        var panel = FirstScene.Child(smith, "Improvement");
        var improvement = panel.AddComponent<EquipmentSmithImprovement>();
        improvement.smithLvl = FirstScene.Child(panel, "Level").AddComponent<Text>();
        improvement.xpFillingBar = FirstScene.Child(panel, "XpBar").AddComponent<Image>();
        improvement.xpPoints = FirstScene.Child(panel, "Xp").AddComponent<Text>();
        improvement.availablePoints = FirstScene.Child(panel, "Available").AddComponent<Text>();
        // The bonus indexes passed to SelectBonus are 0 for xp, 1 for cost and 2 for time.
        var xp = FirstScene.Button(panel, "XpBonus", () => improvement.SelectBonus(0)).gameObject;
        var cost = FirstScene.Button(panel, "CostBonus", () => improvement.SelectBonus(1)).gameObject;
        var time = FirstScene.Button(panel, "TimeBonus", () => improvement.SelectBonus(2)).gameObject;
        // Each bonus button has a Selection marker and a Level text as children.
        improvement.xpSelection = FirstScene.Child(xp, "Selection");
        improvement.costSelection = FirstScene.Child(cost, "Selection");
        improvement.timeSelection = FirstScene.Child(time, "Selection");
        improvement.xpLvl = FirstScene.Child(xp, "Level").AddComponent<Text>();
        improvement.costLvl = FirstScene.Child(cost, "Level").AddComponent<Text>();
        improvement.timeLvl = FirstScene.Child(time, "Level").AddComponent<Text>();
        improvement.bonusName = FirstScene.Child(panel, "BonusName").AddComponent<Text>();
        improvement.lessPoints = FirstScene.Button(panel, "Less", improvement.RemovePoints);
        improvement.morePoints = FirstScene.Button(panel, "More", improvement.AddPoints);
        improvement.previousBonusLvl = FirstScene.Child(panel, "Now").AddComponent<Text>();
        // Each description sits under its level text: Now for the current bonus and Next for the
        // following one.
        improvement.previousBonusDescription = FirstScene.Child(improvement.previousBonusLvl.gameObject, "Description").AddComponent<Text>();
        improvement.nextBonusLvl = FirstScene.Child(panel, "Next").AddComponent<Text>();
        improvement.nextBonusDescription = FirstScene.Child(improvement.nextBonusLvl.gameObject, "Description").AddComponent<Text>();
        improvement.resetButton = FirstScene.Button(panel, "Reset", improvement.ResetPoints);
        improvement.cancelButton = FirstScene.Button(panel, "Cancel", improvement.CancelPoints);
        improvement.confirmButton = FirstScene.Button(panel, "Confirm", improvement.ConfirmPoints);
        improvement.buyPoints = FirstScene.Button(panel, "Buy", improvement.BuyPoints);
        FirstScene.Button(panel, "Close", improvement.Close);
        // The panel is hidden here; the smith's Points button calls Open.
        panel.SetActive(false);
        return improvement;
    }

    public static void EquipmentSelector()
    {
        BuildAt(MenuHolder.Menus.Armory);
    }
}
