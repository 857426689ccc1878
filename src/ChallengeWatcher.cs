using System;

/// <summary>
/// An entry of ChallengeWatchers, found by its id.
/// </summary>
[Serializable]
public class ChallengeWatcher : BaseC
{
}
