/*
 * Quest popup that waits for the quest list to arrive and then either builds its scroll items or
 * refreshes the existing ones. It then shows story quests by default, and two image buttons switch
 * between story and daily quests. A sprite pair taken from those images in Start marks which tab
 * is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopUpQuests : PopUpScrollable
{
    public GameObject loadingGO;

    public Image storyQuestImage;
    public Image dailyQuestImage;

    Sprite _enableSprite;
    Sprite _disableSprite;

    /// <summary>
    /// Remembers the tab last shown, so item visibility is only toggled when the requested type
    /// changes.
    /// </summary>
    QuestType _activeState = QuestType.None;
    
    void Start()
    {
        // The sprites set on the two images in the scene are taken as the active and inactive
        // looks for the tab buttons.
        _enableSprite = storyQuestImage.sprite;
        _disableSprite = dailyQuestImage.sprite;
    }

    void OnEnable()
    {
        StartCoroutine(CheckQuests());
    }

    public override void CanDestroy()
    {
        OnClosed();

        gameObject.GetComponent<LayoutElementDisplayer>().Display();
    }

    IEnumerator CheckQuests()
    {
        // Polls every 0.2 seconds and shows the loading object until the quest list exists and has
        // at least one entry.
        while (GameManager.instance.quests.list == null || GameManager.instance.quests.list.Count == 0)
        {
            if (loadingGO.activeInHierarchy == false)
                loadingGO.SetActive(true);

            yield return new WaitForSeconds(0.2f);
        }

        loadingGO.SetActive(false);

        // With no items yet, the list is built; otherwise the existing items are refreshed in
        // place.
        if (items.Length == 0)
        {
            List<ScrollableObject> questItemList = new List<ScrollableObject>();

            yield return new WaitForEndOfFrame();

            // A quest is listed only if no other unfinished quest has the unicId named by its
            // previousQuestId. For example, if quest B has previousQuestId A and A is at step 1 of
            // 3, B stays hidden until A is complete.
            for (int i = 0; i < GameManager.instance.quests.list.Count; i++)
                if (GameManager.instance.quests.list.Find(q=> q.unicId == GameManager.instance.quests.list[i].previousQuestId && q.unicId != GameManager.instance.quests.list[i].unicId && q.currentStep < q.totalStep) == null)
                    questItemList.Add(GetScrollableObject(GameManager.instance.quests.list[i]));

            // No click or validate callbacks are passed, so items are built for display only.
            LoadScrollabledList(questItemList, null, null);
        }
        else
        {
            List<ScrollableItem> questItemList = new List<ScrollableItem>(items);

            for (int i = 0; i < questItemList.Count; i++)
            {
                // Finished quests are destroyed and removed; the rest redraw their progress.
                if (((ScrollableQuestItem)questItemList[i]).IsQuestEnded)
                {
                    if (questItemList[i].gameObject != null)
                        Destroy(questItemList[i].gameObject);

                    questItemList.RemoveAt(i);
                    // RemoveAt shifts the next item into index i, so i is stepped back to avoid
                    // skipping it.
                    i--;
                }
                else
                    questItemList[i].UpdateScrollableItem();
            }

            items = questItemList.ToArray();
        }

        // This short wait spans frames, so Start has stored the tab sprites before DisplayQuests
        // reads them.
        yield return new WaitForSeconds(0.1f);

        DisplayStoryQuests();
    }

    ScrollableObject GetScrollableObject(QuestItem quest)
    {
        return new ScrollableObject() { parametters = new object[] { quest } };
    }

    public void DisplayQuests(QuestType type)
    {
        if (_activeState != type)
        {
            _activeState = type;

            for (int i = 0; i < items.Length; i++)
            {
                if (((ScrollableQuestItem)items[i]).QuestItemType == type)
                    items[i].gameObject.SetActive(true);
                else
                    items[i].gameObject.SetActive(false);
            }
        }

        // Both tab images are reset to the inactive sprite first. A type other than Quest or Daily
        // therefore leaves both inactive.
        storyQuestImage.sprite = dailyQuestImage.sprite = _disableSprite;

        switch (type)
        {
            case QuestType.Quest:
                storyQuestImage.sprite = _enableSprite;
                break;

            case QuestType.Daily:
                dailyQuestImage.sprite = _enableSprite;
                break;
        }
    }

    public void DisplayStoryQuests()
    {
        DisplayQuests(QuestType.Quest);
    }

    public void DisplayDailyQuests()
    {
        DisplayQuests(QuestType.Daily);
    }
}
