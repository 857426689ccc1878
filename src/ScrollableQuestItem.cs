/*
 * Grid entry for one quest. It shows the quest's icon, text, reward and a step progress bar, and
 * exposes whether the quest is ended and what type it is, for the quest popup's filtering.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScrollableQuestItem : ScrollableItem
{
    public Image questIconImage;
    public Text countGiftText;
    public Text questTitleTxt;
    public Text questDescriptionTxt;
    public Image progressBarImage;
    public Text progressBarText;

    public Animator itemAnimator;

    QuestItem _quest;

    public bool IsQuestEnded { get { return _quest.currentStep >= _quest.totalStep; } }
    public QuestType QuestItemType { get { return _quest.type; } }

    public override void InitScrollableItem(PopUpScrollable.ScrollableObject scrollableObject, Action<PopUpScrollable.ScrollableObject> onClick)
    {
        this.scrollableObject = scrollableObject;
        // The first parameter has to be a QuestItem, or this cast throws.
        _quest = (QuestItem)scrollableObject.parametters[0];

        questIconImage.sprite = _quest.icon;
        questTitleTxt.text = _quest.name;
        questDescriptionTxt.text = _quest.description;

        progressBarText.text = _quest.currentStep + " / " + _quest.totalStep;
        // Progress is drawn as a fraction; for example, step 3 of 5 fills 0.6 of the bar.
        progressBarImage.fillAmount = (float)_quest.currentStep / (float)_quest.totalStep;

        skinImage.sprite = _quest.rewardIcon;
        countGiftText.text = _quest.rewardCount.ToSpaceString();

        // The Completed trigger is set only when the step count exactly equals the total.
        if(_quest.currentStep == _quest.totalStep)
            itemAnimator.SetTrigger("Completed");
    }

    /// <summary>
    /// Redraws progress from the same QuestItem reference, so changes made to that quest elsewhere
    /// appear here.
    /// </summary>
    public override void UpdateScrollableItem()
    {
        progressBarText.text = _quest.currentStep + " / " + _quest.totalStep;
        progressBarImage.fillAmount = (float)_quest.currentStep / (float)_quest.totalStep;

        // Invoke calls DestroyQuest by name after 0.1 seconds, so that method name must stay
        // unchanged.
        if (_quest.currentStep == _quest.totalStep)
            Invoke("DestroyQuest", 0.1f);
    }

    void DestroyQuest()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Overridden to do nothing, so quest entries ignore clicks.
    /// </summary>
    public override void OnClick()
    {
        
    }
}
