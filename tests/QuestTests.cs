/*
 * Checks the main menu's quests panel against quests put into the test server's store for the
 * player. Quest builds one record whose unicId is "Q" plus its id and whose previousQuestId names
 * another quest's unicId to chain them; Rows reads every row of the panel's grid, active or not.
 * The test walks an empty list, the story and daily tabs, and a reopening.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 22: the main menu's quests, as the server counts them.
/// </summary>
public class QuestTests
{
    private const string Panel = "Canvas/MainMenu/QuestsPanel/";

    /// <summary>
    /// Every quest pays 1500 and is described as "About " plus its name; an empty previous means
    /// nothing comes before it.
    /// </summary>
    private static JObject Quest(int id, string name, QuestType type, int current, int total, string previous = "")
    {
        return new JObject { ["id"] = id, ["name"] = name, ["description"] = "About " + name, ["unicId"] = "Q" + id, ["currentStep"] = current,
                             ["totalStep"] = total, ["rewardCount"] = 1500, ["type"] = type.ToString(), ["previousQuestId"] = previous };
    }

    /// <summary>
    /// The true argument includes inactive rows, so rows hidden by the other tab are counted and
    /// indexed too.
    /// </summary>
    private static ScrollableQuestItem[] Rows()
    {
        return GameObject.Find(Panel + "Grid").GetComponentsInChildren<ScrollableQuestItem>(true);
    }

    [Fact]
    public void PanelListsStoryThenDailyQuestsAndDropsEndedOnesOnReopening()
    {
        using (var run = new GameRun().Start())
        {
            // No quest yet: the panel stays on its loading.
            MainMenuTests.NewPlayer(run, "quests@example.com");
            int userId = GameManager.instance.playerProfil.user.userId;
            run.Do("press Canvas/MainMenu/Quests");
            run.Until(() => GameObject.Find(Panel + "Loading") != null, "the loading");
            // With no quests the loading stays even after 60 more loops, and no row is made.
            EngineLoop.RunUntil(() => false, 60);
            Assert.NotNull(GameObject.Find(Panel + "Loading"));
            Assert.Empty(Rows());
            run.Do("press " + Panel + "Close");
            run.Until(() => GameObject.Find("Canvas/MainMenu/Quests") != null && GameObject.Find(Panel) == null, "the panel closed");

            // A story quest, an ended one, a daily one, and one behind the first, unfinished.
            run.server.Store.Set(userId, "quests").AddRange(new[] { Quest(1, "Win 3 fights", QuestType.Quest, 1, 3), Quest(2, "Pick an avatar", QuestType.Quest, 1, 1),
                Quest(3, "Send energy", QuestType.Daily, 0, 2), Quest(4, "Win 10 fights", QuestType.Quest, 0, 10, "Q1") });
            run.Start(newDevice: false);
            MainMenuTests.InMainMenu(run);
            run.Do("press Canvas/MainMenu/Quests");
            Image story = GameObject.Find(Panel + "Story").GetComponent<Image>();
            Image daily = GameObject.Find(Panel + "Daily").GetComponent<Image>();
            // Four quests give three rows: quest 4 waits on Q1, which is at 1 of 3, so it gets no
            // row; the daily quest's row exists but is hidden on the story tab.
            run.Until(() => Rows().Length == 3 && Rows().Count(r => r.gameObject.activeSelf) == 2, "the story quests' rows");
            Assert.Null(GameObject.Find(Panel + "Loading"));
            Assert.Equal(new[] { "Win 3 fights", "Pick an avatar" }, Rows().Where(r => r.gameObject.activeSelf).Select(r => r.questTitleTxt.text));
            // 1 of 3 steps: the label reads "1 / 3" and the bar fills to 1/3, compared to 3
            // decimals.
            Assert.Equal("1 / 3", Rows()[0].progressBarText.text);
            Assert.Equal(1f / 3, Rows()[0].progressBarImage.fillAmount, 3);
            Assert.Equal("About Win 3 fights", Rows()[0].questDescriptionTxt.text);
            Assert.DoesNotContain("Completed", Rows()[0].itemAnimator.triggersSet);
            // Quest 2 is at 1 of 1, so its row plays Completed.
            Assert.Contains("Completed", Rows()[1].itemAnimator.triggersSet);
            Assert.Equal("TabOn", story.sprite.name);
            Assert.Equal("TabOff", daily.sprite.name);

            // The daily tab shows only the daily row, at index 2 after the two story rows, and
            // swaps the tabs' sprites.
            run.Do("press " + Panel + "Daily");
            Assert.Equal(new[] { "Send energy" }, Rows().Where(r => r.gameObject.activeSelf).Select(r => r.questTitleTxt.text));
            Assert.Equal("0 / 2", Rows()[2].progressBarText.text);
            Assert.Equal("TabOff", story.sprite.name);
            Assert.Equal("TabOn", daily.sprite.name);

            // Closed and opened again: the ended quest goes, the story tab is shown.
            run.Do("press " + Panel + "Close");
            run.Until(() => GameObject.Find(Panel) == null, "the panel closed");
            run.Do("press Canvas/MainMenu/Quests");
            // After reopening, the ended quest 2 has no row, leaving Win 3 fights then Send
            // energy, and the panel is back on the story tab with the daily row hidden.
            run.Until(() => Rows().Length == 2 && story.sprite.name == "TabOn", "the quests again");
            run.Until(() => !Rows()[1].gameObject.activeSelf, "the story tab");
            Assert.Equal(new[] { "Win 3 fights", "Send energy" }, Rows().Select(r => r.questTitleTxt.text));
        }
    }
}
