namespace BKComparison
{
    /// <summary>
    /// The comparison a term applies: equal, not equal, lower, lower or equal, greater, greater or
    /// equal.
    /// </summary>
    public enum ComparativeKey
    {
        EQ,
        NE,
        LT,
        LE,
        GT,
        GE
    }
}
