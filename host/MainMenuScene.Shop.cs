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
        return shop;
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
