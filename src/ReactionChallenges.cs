/*
 * Serializable wrapper that holds the reaction challenges in one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ReactionChallenges : BaseC
{
    public List<ReactionChallenge> reactionChallenges = new List<ReactionChallenge>();
}
