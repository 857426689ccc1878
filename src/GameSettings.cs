/*
 * Stores GameSetting entries as a MultiItemSO list that round-trips through ObjectSerializer;
 * GetSettingFromType returns the first entry whose gameSettingType equals the given string by
 * ordinal, case-sensitive comparison, or null.
 */
using System.Collections.Generic;

public class GameSettings : MultiItemSO
{
    public List<GameSetting> list = new List<GameSetting>();

    protected override void RestoreSet(object so)
    {
        base.RestoreSet(so);
    }

    public override void Add(BaseC item)
    {
        list.Add((GameSetting)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((GameSetting)item);
    }

    public GameSetting GetSettingFromType(string type)
    {
        return list.Find(s => s.gameSettingType == type);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<GameSetting>)ObjectSerializer.ByteArrayToObject(data);
    }
}
