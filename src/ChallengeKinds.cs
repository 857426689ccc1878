/*
 * Defines one Challenge subclass per ChallengeType value. Each parameterless constructor sets the
 * matching challengeType, so the field agrees with the runtime type as soon as an instance is
 * made.
 */
using System;

/// <summary>
/// The kinds of challenge that ChallengesDefinitions adds, each marked with its ChallengeType.
/// </summary>
[Serializable]
public class VictoryChallenge : Challenge
{
    public VictoryChallenge() { challengeType = ChallengeType.Victory; }
}

[Serializable]
public class HealthChallenge : Challenge
{
    /// <summary>
    /// Without this, challengeType would stay at its default, Victory, the enum's first member.
    /// </summary>
    public HealthChallenge() { challengeType = ChallengeType.Health; }
}

[Serializable]
public class JinraiChallenge : Challenge
{
    public JinraiChallenge() { challengeType = ChallengeType.Jinrai; }
}

[Serializable]
public class SpiritChallenge : Challenge
{
    public SpiritChallenge() { challengeType = ChallengeType.Spirit; }
}

[Serializable]
public class SymbolChallenge : Challenge
{
    public SymbolChallenge() { challengeType = ChallengeType.Symbol; }
}

[Serializable]
public class BoostChallenge : Challenge
{
    public BoostChallenge() { challengeType = ChallengeType.Boost; }
}

[Serializable]
public class ComboChallenge : Challenge
{
    public ComboChallenge() { challengeType = ChallengeType.Combo; }
}

[Serializable]
public class PassiveBonusChallenge : Challenge
{
    public PassiveBonusChallenge() { challengeType = ChallengeType.PassiveBonus; }
}

[Serializable]
public class StuffChallenge : Challenge
{
    public StuffChallenge() { challengeType = ChallengeType.Stuff; }
}

[Serializable]
public class ReactionChallenge : Challenge
{
    /// <summary>
    /// Reaction is the last ChallengeType member, so every member has a subclass here.
    /// </summary>
    public ReactionChallenge() { challengeType = ChallengeType.Reaction; }
}
