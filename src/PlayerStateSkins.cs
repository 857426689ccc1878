using System.Collections.Generic;

/// <summary>
/// The icons of the buff and debuff states, by stat.
/// </summary>
public class PlayerStateSkins : MultiItemSO
{
    public List<PlayerStateSkin> list = new List<PlayerStateSkin>();

    public override void Add(BaseC item)
    {
        list.Add((PlayerStateSkin)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((PlayerStateSkin)item);
    }

    public PlayerStateSkin GetFromState(StatModifier.ModifierType stateType)
    {
        return list.Find(s => s.stateType == stateType);
    }
}
