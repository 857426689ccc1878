/// <summary>
/// The kinds of challenge that ChallengesDefinitions holds.
/// </summary>
public enum ChallengeType
{
    Victory,
    Health,
    Jinrai,
    Spirit,
    Symbol,
    Boost,
    Combo,
    PassiveBonus,
    Stuff,
    Reaction
}
