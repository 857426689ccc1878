/*
 * Challenge group, with the inherited id generator field, that holds the victory challenges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VictoryChallenges : Challenges
{
    public List<VictoryChallenge> victoryChallenges = new List<VictoryChallenge>();
}
