/*
 * A challenge entry whose challengeType tells which kind it is.
 */
using System;

[Serializable]
public class Challenge : BaseC
{
    public ChallengeType challengeType;
}
