using System;

/// <summary>
/// One corner of the stat radar: the value and the range it is drawn within.
/// </summary>
[Serializable]
public struct PolygonStatValue
{
    public float min;
    public float max;
    public float value;
}
