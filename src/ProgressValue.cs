/// <summary>
/// Range and the two positions that ProgressBar animates between.
/// </summary>
public struct ProgressValue
{
    public float min;
    public float max;
    public float current;
    public float last;
}
