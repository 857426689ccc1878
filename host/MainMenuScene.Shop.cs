using UnityEngine;
using UnityEngine.UI;

public static partial class MainMenuScene
{
    /// <summary>
    /// The shop (Shop menu): its money counters, the product list that the articles of the open
    /// tab fill (one item view for the three kinds), the four tabs; and the main menu's button to
    /// the shop.
    /// </summary>
    private static MenuHolder Shop(GameObject canvas)
    {
        var root = FirstScene.Child(canvas, "Shop");
        var shop = root.AddComponent<ShopManager>();
        shop.menuName = MenuHolder.Menus.Shop;
        shop.holderObject = root;
        UserNetwork user = GameManager.instance.playerProfil.user;
        shop.gemsAnim = Counter(root, "Gems", user.gems);
        shop.battlePointAnim = Counter(root, "BattlePoints", user.battlePoint);
        shop.energy = Counter(root, "Energy", user.energy);

        shop.shopItemPrefab = Resources.Load<GameObject>("Shop/ShopProductItem");
        shop.shopSkinItemPrefab = shop.shopItemPrefab;
        shop.shopRunesItemPrefab = shop.shopItemPrefab;
        var products = FirstScene.Child(root, "Products");
        shop.productVertical = products.AddComponent<RectTransform>();
        shop.productAdaptor = products.AddComponent<GridSizeAdaptor>();
        shop.productScrollZone = root.AddComponent<ScrollRect>();
        shop.productScrollZone.content = shop.productVertical;

        // Indexed by ShopItemType's value (Gems 1, PassiveBonus 2, Skin 3), as UpdateTabButton reads them.
        var tabs = FirstScene.Child(root, "Tabs");
        string[] names = { "Runes", "Gems", "Bonus", "Skins" };
        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i];
            var tab = FirstScene.Button(tabs, name, () => shop.OnTabClick(name));
            shop.tabButtons[i] = tab.gameObject.AddComponent<Image>();
            shop.tabRibbons[i] = FirstScene.Child(tab.gameObject, "Ribbon").AddComponent<Image>();
        }

        FirstScene.Button(canvas, "ShopButton", () => Object.FindObjectOfType<MenusNavigator>().ChangeState("Shop"));
        MiniShop(canvas);
        return shop;
    }

    /// <summary>
    /// The mini-shop of passive bonuses: its animated panel, the player's money, the equipped
    /// article and three favourites (the item view; pressing one centres it in the carousel), the
    /// carousel of the articles, and the buttons that show and hide it.
    /// </summary>
    private static void MiniShop(GameObject canvas)
    {
        var root = FirstScene.Child(canvas, "MiniShop");
        root.SetActive(false);
        FirstScene.Child(root, "Panel").AddComponent<Animator>();
        var mini = root.AddComponent<MiniShopManager>();
        mini.shopElements = GameManager.instance.shopItems;
        mini.passiveElements = GameManager.instance.passiveBonuses;
        mini.playerProfil = GameManager.instance.playerProfil;
        mini.gemsText = FirstScene.Child(root, "Gems").AddComponent<Text>();
        mini.goldText = FirstScene.Child(root, "BattlePoints").AddComponent<Text>();
        var view = Resources.Load<GameObject>("MiniShop/ShopComponent");
        mini.equiped = Slot(root, "Equiped", view, mini.SelectEquiped);
        mini.favorites = new ShopComponent[3];
        for (int i = 0; i < mini.favorites.Length; i++)
        {
            int fav = i;
            mini.favorites[i] = Slot(root, "Favorite" + (i + 1), view, () => mini.SelectFav(fav));
        }
        FirstScene.Button(root, "Show", mini.ShowMiniShop);
        FirstScene.Button(root, "Hide", mini.HideMiniShop);

        // The view is 600 wide; the content's left edge starts at the view's, and its padding puts
        // the first article (200 wide) at the view's centre, where the aiming target stands.
        var zone = FirstScene.Child(root, "View");
        zone.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 300);
        var carousel = FirstScene.Child(zone, "Carousel").AddComponent<Carousel>();
        var content = carousel.GetComponent<RectTransform>();
        content.pivot = new Vector2(0, 0.5f);
        content.anchoredPosition = new Vector2(-300, 0);
        var row = carousel.gameObject.AddComponent<HorizontalLayoutGroup>();
        row.padding = new RectOffset { left = 200, right = 200 };
        row.spacing = 20;
        carousel.prefab = view;
        carousel.aimingTarget = FirstScene.Child(root, "Target").GetComponent<RectTransform>();
        carousel.aimingSpeed = 0.01f;
        carousel.percentDetectionZone = 50;
        carousel.percentSelectionZone = 20;
        carousel.selectedTime = 0.5f;
        carousel.confirmSelectionPopUp = FirstScene.Child(root, "ConfirmHand");
        carousel.confirmSelectionPopUp.SetActive(false);
        carousel.confirmPopUpTime = 0.5f;
        root.SetActive(true);
    }

    private static ShopComponent Slot(GameObject parent, string name, GameObject view, System.Action onClick)
    {
        var slot = Object.Instantiate(view, parent.transform);
        slot.name = name;
        slot.AddComponent<Button>().onClick.AddListener(() => onClick());
        return slot.GetComponent<ShopComponent>();
    }

    /// <summary>
    /// "Shop" (the portal bar's): the main menu's scene, entering the shop.
    /// </summary>
    public static void ShopScene()
    {
        BuildAt(MenuHolder.Menus.Shop);
    }

    private static AnimTextValueChange Counter(GameObject parent, string name, int value)
    {
        var obj = FirstScene.Child(parent, name);
        var counter = obj.AddComponent<AnimTextValueChange>();
        counter.text = obj.AddComponent<Text>();
        counter.text.text = value.ToString();
        return counter;
    }
}
