/*
 * Tests for the Designer scene. Open resets the game, plays the scene, waits for the navigation
 * root with its tree collapsed, and then presses each node along the given path. Each expanded
 * node's children appear under its Zone child. The facts select entries and type into the Fields
 * inputs. They check highlight colours, that a saved rename still shows after a restart, the ID
 * label of an unnamed entry, and how a stat range keeps its minimum from exceeding its maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DesignerTests
{
    /// <summary>
    /// Nested nodes sit under their parent's Zone object, so paths alternate between node name and
    /// Zone.
    /// </summary>
    private const string Tree = "Canvas/Navigation/Root/Zone/";

    private static void Open(GameRun run, bool newDevice, params string[] nodes)
    {
        run.Fresh(newDevice);
        Scenes.Play("Designer");
        run.Until(() => GameObject.Find("Canvas/Navigation/Root") != null && GameObject.Find("Canvas/Navigation/Root/Zone") == null, "the designer's tree, closed");
        string path = "Canvas/Navigation/Root";
        foreach (string node in nodes)
        {
            run.Do("press " + path);
            // A single step lets the pressed node create its Zone before the next child is looked
            // up in it.
            EngineLoop.Step();
            path = path + "/Zone/" + node;
        }
        run.Do("press " + path);
        EngineLoop.Step();
    }

    [Fact]
    public void EditedSpiritNameIsSavedAndShownOnTheNextStart()
    {
        using (var run = new GameRun())
        {
            Open(run, true, "Spirits", "spirits");
            string spirits = Tree + "Spirits/Zone/spirits/Zone/";
            Assert.Equal(new[] { "Bearu", "Birdy", "Dragon" }, new[] { run.Shown(spirits + "Bearu/Text"), run.Shown(spirits + "Birdy/Text"), run.Shown(spirits + "Dragon/Text") });

            run.Do("press " + spirits + "Birdy");
            // The selected entry turns red, and it returns to white once another entry is
            // selected.
            Assert.Equal(Color.red, GameObject.Find(spirits + "Birdy").GetComponent<Image>().color);
            Assert.Equal("Birdy", GameObject.Find("Canvas/Fields/name/Input").GetComponent<InputField>().text);
            run.Do("press " + spirits + "Bearu");
            Assert.Equal(Color.white, GameObject.Find(spirits + "Birdy").GetComponent<Image>().color);
            run.Do("type Canvas/Fields/name/Input Grizzly", "press Canvas/Save");

            // The second open (newDevice false) shows the saved name, which replaces Bearu.
            Open(run, false, "Spirits", "spirits");
            Assert.Null(GameObject.Find(spirits + "Bearu"));
            Assert.Equal("Grizzly", run.Shown(spirits + "Grizzly/Text"));

            // Pressing the root again collapses the whole tree.
            run.Do("press Canvas/Navigation/Root");
            EngineLoop.Step();
            Assert.Null(GameObject.Find(Tree + "Spirits"));
        }
    }

    [Fact]
    public void UnnamedEntryReadsItsIdAndRangeMinIsPulledDownToMax()
    {
        using (var run = new GameRun())
        {
            Open(run, true, "Equipment", "equipmentStats");
            string stats = Tree + "Equipment/Zone/equipmentStats/Zone/";
            // Entry 2 has no name, so its label reads its id.
            Assert.Equal("ID 2", run.Shown(stats + "ID 2/Text"));

            // The range's max is 10, so typing 12 into Min is pulled down to 10, both in the field
            // and in the loaded asset.
            run.Do("press " + stats + "ID 2", "type Canvas/Fields/statModifierRanges0/Min 12");
            Assert.Equal("10", GameObject.Find("Canvas/Fields/statModifierRanges0/Min").GetComponent<InputField>().text);
            var range = Resources.Load<EquipmentStats>("Data/equipmentStats").list.Find(s => s.id == 2).statModifierRanges[0];
            Assert.Equal(10, range.minRange);

            // A max below the current min of 10 is not taken, and maxRange stays 10.
            run.Do("type Canvas/Fields/statModifierRanges0/Max 3");
            Assert.Equal(10, range.maxRange);
            // Lowering min to 4 first makes room for a max of 8.
            run.Do("type Canvas/Fields/statModifierRanges0/Min 4", "type Canvas/Fields/statModifierRanges0/Max 8");
            Assert.Equal(new[] { 4, 8 }, new[] { range.minRange, range.maxRange });
        }
    }
}
