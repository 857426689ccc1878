using UnityEngine;
using UnityEngine.UI;

public static partial class MainMenuScene
{
    /// <summary>
    /// The main menu's quests: the Quests button's LayoutElementDisplayer shows the panel
    /// (PopUpQuests: loading, the story and daily tabs, a row per quest from the view
    /// Quests/QuestItem, Close); the panel's own displayer hides it again when its hide clip ends.
    /// </summary>
    private static void Quests(GameObject canvas)
    {
        var screen = canvas.transform.Find("MainMenu").gameObject;
        var button = FirstScene.Child(screen, "Quests");
        var panel = FirstScene.Child(screen, "QuestsPanel");
        panel.SetActive(false);
        var open = button.AddComponent<LayoutElementDisplayer>();
        open.objectsToDisplay = new[] { panel };
        open.objectsToHide = new[] { button };
        button.AddComponent<Button>().onClick.AddListener(open.Display);

        var quests = panel.AddComponent<PopUpQuests>();
        quests.title = FirstScene.Child(panel, "Title").AddComponent<Text>();
        quests.title.text = "Quests";
        quests.loadingGO = FirstScene.Child(panel, "Loading");
        quests.storyQuestImage = FirstScene.Child(panel, "Story").AddComponent<Image>();
        quests.storyQuestImage.sprite = Resources.Load<Sprite>("Quests/TabOn");
        quests.storyQuestImage.gameObject.AddComponent<Button>().onClick.AddListener(quests.DisplayStoryQuests);
        quests.dailyQuestImage = FirstScene.Child(panel, "Daily").AddComponent<Image>();
        quests.dailyQuestImage.sprite = Resources.Load<Sprite>("Quests/TabOff");
        quests.dailyQuestImage.gameObject.AddComponent<Button>().onClick.AddListener(quests.DisplayDailyQuests);
        quests.scrollableGrid = FirstScene.Child(panel, "Grid").transform;
        quests.scrollableItemPrefab = Resources.Load<GameObject>("Quests/QuestItem");
        quests.items = new ScrollableItem[0];
        panel.AddComponent<Animator>().OnClipEnd("Hide", 0.25f, quests.CanDestroy);
        FirstScene.Button(panel, "Close", quests.Hide);

        var close = panel.AddComponent<LayoutElementDisplayer>();
        close.objectsToDisplay = new[] { button };
        close.objectsToHide = new[] { panel };
    }
}
