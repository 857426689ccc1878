/*
 * Two end-to-end tests cover the main menu's mini-shop. In each, a new player is given 60 battle
 * points on the server and the game is started again on the same device, so it starts with them.
 * The first test buys an article and checks the points, the on-screen count and the inventory file
 * written under persistentDataPath. It then equips, unequips, favours and unfavours the same
 * article. The second test checks which carousel article settles at the centre after pressing an
 * article, a favourite slot or the equipped slot.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 16: the mini-shop of passive bonuses, bought with battle points and kept on the device.
/// </summary>
public class MiniShopTests
{
    private const string Mini = "Canvas/MiniShop/";
    /// <summary>
    /// Antidote is the carousel's second component and Cleanse its first.
    /// </summary>
    private const string Antidote = Mini + "View/Carousel/ShopComponent(Clone) 1/";
    private const string Cleanse = Mini + "View/Carousel/ShopComponent(Clone) 0/";

    [Fact]
    public void PlayerBuysEquipsAndFavoursABonus()
    {
        using (var run = new GameRun().Start())
        {
            int userId = ArenaTests.NewPlayer(run, "mini@example.com");
            run.server.Store.Profile(userId)["battlePoint"] = 60;
            run.Start(newDevice: false);
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu" && GameObject.Find(Cleanse) != null, "the mini-shop");
            // Holding the user object lets later asserts read its live points and passive id.
            UserNetwork user = GameManager.instance.playerProfil.user;
            run.Do("press " + Mini + "Show");
            Assert.Equal("Antidote", run.Shown(Antidote + "Title"));
            Assert.Equal("60", run.Shown(Mini + "BattlePoints"));

            run.Do("press " + Antidote + "Buy");
            Assert.Equal("1", run.Shown(Antidote + "Number"));
            // 60 less 10 means the Antidote costs 50 points.
            Assert.Equal(10, user.battlePoint);
            Assert.Equal("10", run.Shown(Mini + "BattlePoints"));
            ShopItemsInventory saved = ScriptableObject.CreateInstance<ShopItemsInventory>();
            // A fresh instance is filled from the file on disk, so the count is proved saved and
            // not only held in memory.
            saved.DeserializeSet(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, GameManager.instance.shopItemsInventory.name + ".save")));
            Assert.Equal(1, saved.list.Find(i => i.itemId == 1).itemCount);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, GameManager.instance.playerProfil.name + ".save")));

            // Too expensive now: nothing is bought.
            run.Do("press " + Cleanse + "Buy");
            // With 10 points left, Cleanse costs more than the player has, so its count stays 0
            // and the points are unchanged.
            Assert.Equal("0", run.Shown(Cleanse + "Number"));
            Assert.Equal(10, user.battlePoint);

            // The article (4) gives the bonus 1.
            run.Do("press " + Antidote + "Buy");
            // Pressing Buy on an owned article is expected to equip it, setting the user's passive
            // id.
            Assert.Equal(1, user.passiveId);
            Assert.Equal("Antidote", run.Shown(Mini + "Equiped/Title"));
            // Choosing the Equiped slot and pressing Buy again unequips the article, and -1 stands
            // for no passive.
            run.Do("press " + Mini + "Equiped", "press " + Antidote + "Buy");
            Assert.Equal(-1, user.passiveId);
            Assert.Equal(string.Empty, run.Shown(Mini + "Equiped/Title"));

            run.Do("press " + Antidote + "Fav");
            // The favourites are three slots, with -1 for an empty slot, and the first favourite
            // fills slot one.
            Assert.Equal(new[] { 4, -1, -1 }, GameManager.instance.shopItems.itemFavs);
            Assert.Equal("Antidote", run.Shown(Mini + "Favorite1/Title"));
            run.Do("press " + Mini + "Favorite1", "press " + Antidote + "Fav");
            Assert.Equal(new[] { -1, -1, -1 }, GameManager.instance.shopItems.itemFavs);
        }
    }

    [Fact]
    public void PlayerBrowsesTheCarousel()
    {
        using (var run = new GameRun().Start())
        {
            int userId = ArenaTests.NewPlayer(run, "browse@example.com");
            run.server.Store.Profile(userId)["battlePoint"] = 60;
            run.Start(newDevice: false);
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu" && GameObject.Find(Cleanse) != null, "the mini-shop");
            run.Do("press " + Mini + "Show");
            var first = GameObject.Find(Cleanse).GetComponent<CarouselItemController>();
            var second = GameObject.Find(Antidote).GetComponent<CarouselItemController>();
            GameObject hand = Carousel.instance.confirmSelectionPopUp;
            // An article counts as settled when it alone is selected, the confirm popup is shown
            // and its x is within 1 unit of its target.
            System.Func<CarouselItemController, bool> alone = c => c.Selected && !(c == first ? second : first).Selected && hand.activeSelf
                && Mathf.Abs(c.transform.position.x - c.target.position.x) < 1;
            run.Until(() => alone(first), "the first article at the centre");

            // The trailing slash is trimmed so the press targets the article object itself.
            run.Do("press " + Antidote.TrimEnd('/'));
            run.Until(() => alone(second), "the second article at the centre");
            // Pressing the centred article again and running 60 frames must leave it settled at
            // the centre.
            run.Do("press " + Antidote.TrimEnd('/'));
            EngineLoop.RunUntil(() => false, 60);
            Assert.True(alone(second));

            // Pressing the favourite slot brings Cleanse back to the centre.
            run.Do("press " + Cleanse + "Fav", "press " + Mini + "Favorite1");
            run.Until(() => alone(first), "the favourite at the centre");
            // Buy then Buy again equips the Antidote, after which the Equiped slot is expected to
            // centre it.
            run.Do("press " + Antidote + "Buy", "press " + Antidote + "Buy", "press " + Mini + "Equiped");
            run.Until(() => alone(second), "the equipped article at the centre");
        }
    }
}
