/*
 * Two tests cover the adventure map. The first drives a fresh game run from new-account sign-in to
 * the map and checks each stage slot's sprite, its star colours and which stage buttons respond.
 * The second checks WorldInfo's floor list and its summed stars as floors are added, replaced by
 * id and removed. The Floor helper builds a FloorInfo with one StageInfo per entry of won, each
 * scored out of 3 and numbered from 1.
 */
using System.Linq;
using PVE;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    private const string Map = "Canvas/PVE/Map/";

    [Fact]
    public void MapShowsStarsAndOpensOnlyReachedStages()
    {
        using (var run = new GameRun().Start())
        {
            const string form = "Canvas/NewUser/Form/";
            // The New button is pressed only once the popup's Show trigger is set.
            run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
            run.Do("press Canvas/NewOrRestore/New", "type " + form + "UserName map@example.com", "type " + form + "Password secret1",
                   "type " + form + "RePassword secret1", "press " + form + "OK");
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu" && GameObject.Find("Canvas/Adventure") != null, "the main menu");

            run.Do("press Canvas/Adventure");
            // Waiting for a sprite, not only for the object, because the sprite's name is asserted
            // next.
            run.Until(() => GameObject.Find(Map + "Stage1") != null && GameObject.Find(Map + "Stage1").GetComponent<Image>().sprite != null, "the map");
            var slot1 = GameObject.Find(Map + "Stage1");
            Assert.Equal("DoneSlot", slot1.GetComponent<Image>().sprite.name);
            // A new player's first stage expects two white stars and a third tinted black at 0.6
            // alpha.
            Assert.Equal(new[] { Color.white, Color.white, new Color(0f, 0f, 0f, 0.6f) }, new[] { 1, 2, 3 }.Select(i => GameObject.Find(Map + "Stage1/Star" + i).GetComponent<Image>().color));
            Assert.Equal("UndoneSlot", GameObject.Find(Map + "Stage2").GetComponent<Image>().sprite.name);
            Assert.True(GameObject.Find(Map + "Stage2").GetComponent<Button>().interactable);
            Assert.False(GameObject.Find(Map + "Stage3").GetComponent<Button>().interactable);

            // Stage3's button is not interactable, so pressing it must open no stage panel.
            run.Do("press " + Map + "Stage3");
            Assert.Null(GameObject.Find("Canvas/PVE/Stage"));
            run.Do("press " + Map + "Stage2");
            Assert.Equal("Stage2", run.Shown("Canvas/PVE/Stage/Name"));
            // Stage2 is reachable but not won, so it shows 0 of its 3 stars.
            Assert.Equal("0/3", run.Shown("Canvas/PVE/Stage/Stars"));
        }
    }

    [Fact]
    public void WorldFloorWithAKnownIdIsReplacedAndStarsSummedAgain()
    {
        var world = new WorldInfo();
        world.AddChild(Floor(1, 2, 0, 0));
        world.AddChild(Floor(2, 3));
        // Floor 1 has three stages scoring 2+0+0 of 9, and floor 2 has one stage scoring 3 of 3,
        // so the totals are 5 and 12.
        Assert.Equal(new[] { 5, 12 }, new[] { world.stars.current, world.stars.total });

        // The replacement has no stages, yet childs[1].childs[0] is used below, so the test
        // expects the floor already at index 1 to keep its stages and take the new name, leaving
        // the totals at 5/12.
        var renamed = Floor(2);
        renamed.name = "Renamed";
        world.AddChild(renamed);
        Assert.Equal(2, world.childs.Count);
        Assert.Equal("Renamed", world.childs[1].Name);
        Assert.Equal(new[] { 5, 12 }, new[] { world.stars.current, world.stars.total });

        world.childs[1].childs[0].stars.current = 1;
        // Only removing floor 1 by id leaves 1/3, which is floor 2's single stage after it was set
        // to 1.
        world.RemoveChild(1);
        Assert.Equal(new[] { 1, 3 }, new[] { world.stars.current, world.stars.total });
    }

    private static FloorInfo Floor(int id, params int[] won)
    {
        var floor = new FloorInfo { id = id, name = "Floor" + id };
        foreach (int stars in won)
        {
            // The stage id is the list's count before the add, so stages are numbered 1, 2, 3 in
            // order.
            floor.childs.Add(new StageInfo { id = floor.childs.Count + 1, parent = floor, stars = new StarsStatus { current = stars, total = 3 } });
        }
        return floor;
    }
}
