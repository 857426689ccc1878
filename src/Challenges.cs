/*
 * Serializable base that gives a challenge group an id generator reference.
 */
using System;
using UnityEngine;

[Serializable]
public class Challenges : BaseC
{
    public ChallengesIdGenerator idGenerator;
}
