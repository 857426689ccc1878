/*
 * Keeps challenge watchers in one list and casts each item added or removed to ChallengeWatcher,
 * so any other BaseC throws InvalidCastException. The whole list is written to and read from a
 * byte array through ObjectSerializer.
 */
using System.Collections.Generic;

public class ChallengeWatchers : MultiItemSO
{
    public List<ChallengeWatcher> list = new List<ChallengeWatcher>();

    protected override void RestoreSet(object so)
    {
        base.RestoreSet(so);
    }

    public override void Add(BaseC item)
    {
        list.Add((ChallengeWatcher)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((ChallengeWatcher)item);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    /// <summary>
    /// The deserialized list replaces the field's reference, so code holding the old list no longer
    /// sees changes.
    /// </summary>
    public override void DeserializeSet(byte[] data)
    {
        list = (List<ChallengeWatcher>)ObjectSerializer.ByteArrayToObject(data);
    }

    public ChallengeWatcher GetFromId(int id)
    {
        return GetFromId<ChallengeWatcher>(list, id);
    }
}
