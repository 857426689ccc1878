/*
 * Serializable wrapper that holds the symbol challenges in one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SymbolChallenges : BaseC
{
    public List<SymbolChallenge> symbolChallenges = new List<SymbolChallenge>();
}
