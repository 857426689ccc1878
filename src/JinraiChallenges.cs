/*
 * Challenge group, with the inherited id generator field, that holds the jinrai challenges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class JinraiChallenges : Challenges
{
    public List<JinraiChallenge> jinraiChallenges = new List<JinraiChallenge>();
}
