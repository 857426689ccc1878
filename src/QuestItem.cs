/*
 * Serializable quest entry with a description, step progress, reward icon and count, a type and
 * the id of the quest before it.
 */
using UnityEngine;

[System.Serializable]
public class QuestItem : BaseC
{
    public string description;
    public string unicId;    
    public int currentStep;
    public int totalStep;
    public Sprite icon;
    public Sprite rewardIcon;
    public int rewardCount;
    public string eventId;
    public QuestType type;
    public string previousQuestId;
}
