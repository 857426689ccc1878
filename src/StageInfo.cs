using System;
using PVE;

/// <summary>
/// A stage of a floor and the stars won on it.
/// </summary>
[Serializable]
public class StageInfo : BaseC
{
    public StarsStatus stars;
    public FloorInfo parent;
}
