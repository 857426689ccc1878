using System;

/// <summary>
/// A sentence that players can send each other after a fight.
/// </summary>
[Serializable]
public class P4Talk : BaseC
{
    public string sentence;
}
