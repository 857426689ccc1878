/// <summary>
/// Xp curve given by anchor levels.
/// </summary>
public static class LevelStepCalculator
{
    [System.Serializable]
    public class LevelSteps
    {
        public int level;
        public int xp;
    }
}
