/*
 * Challenge group, with the inherited id generator field, that holds the spirit challenges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpiritChallenges : Challenges
{
    public List<SpiritChallenge> spiritChallenges = new List<SpiritChallenge>();
}
