/*
 * Challenge group, with the inherited id generator field, that holds the health challenges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HealthChallenges : Challenges
{
    public List<HealthChallenge> healthChallenges = new List<HealthChallenge>();
}
