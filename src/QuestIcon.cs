/*
 * Serializable icon linked to a list of quest unique ids.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class QuestIcon : BaseC
{
    /// <summary>
    /// The getter sets path to "QuestIcon/" plus name before loading, so reading Icon changes path.
    /// </summary>
    public Sprite Icon { get { path = "QuestIcon/" + name; return GetPathObject<Sprite>(); } }
    public List<string> questUnicIds;

    public QuestIcon()
    {
        questUnicIds = new List<string>();
    }

    public bool ContainsID( string unicQuestId )
    {
        return questUnicIds.Contains( unicQuestId );
    }
}
