using System;
using System.Collections.Generic;

/// <summary>
/// The symbol sequences seen in fights, kept on the device (Save / Restore).
/// </summary>
[Serializable]
public class FightSymbolSequences : MultiItemSO
{
    public List<FightSymbolSequence> list = new List<FightSymbolSequence>();

    public override void Add(BaseC item)
    {
        list.Add((FightSymbolSequence)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((FightSymbolSequence)item);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<FightSymbolSequence>)ObjectSerializer.ByteArrayToObject(data);
    }
}
