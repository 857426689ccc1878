/// <summary>
/// Kinds of quest, with None as the zero default value.
/// </summary>
public enum QuestType
{
    None,
    Quest,
    Daily
}
