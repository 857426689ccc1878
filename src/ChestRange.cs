using System;

/// <summary>
/// The chest given to players from level min to max (inclusive), and what kind of item it holds.
/// </summary>
[Serializable]
public class ChestRange : BaseC
{
    public int min;
    public int max;
    public int chestId;
    public Chest.ChestItemTypes contentType;
}
