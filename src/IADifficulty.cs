using System;

/// <summary>
/// A bot difficulty as a behaviour tree variable (see SharedIADifficulty).
/// </summary>
[Serializable]
public class IADifficulty
{
    public IABase.IADifficulty difficulty;

    public IADifficulty(IABase.IADifficulty difficulty)
    {
        this.difficulty = difficulty;
    }
}
