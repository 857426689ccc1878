/*
 * Serializable wrapper that holds the combo challenges in one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ComboChallenges : BaseC
{
    public List<ComboChallenge> comboChallenges = new List<ComboChallenge>();
}
