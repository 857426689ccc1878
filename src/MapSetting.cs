using System;

/// <summary>
/// The place of the adventure map that a slot shows.
/// </summary>
[Serializable]
public class MapSetting
{
    public PVE.MapType type;
    public StageInfo stage;

    /// <summary>
    /// The stage before this one on its floor; null for the floor's first stage.
    /// </summary>
    public StageInfo GetPreviousStage(StageInfo stage)
    {
        int index = stage.parent.childs.FindIndex(s => s.id == stage.id);
        return index > 0 ? stage.parent.childs[index - 1] : null;
    }
}
