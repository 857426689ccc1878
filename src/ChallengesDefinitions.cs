/*
 * Holds ten typed challenge lists, each inside its own group object, and one id generator shared
 * by all of them. Each Add method creates a default challenge of one kind, stamps it with the
 * generator's next id and appends it to that kind's list, so ids stay unique across every kind as
 * long as challenges are created here. The Remove methods take a given challenge out of its list.
 * The base Add and Remove overrides are empty, so generic BaseC callers cannot change these lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ChallengesDefinitions : MultiItemSO
{
    /// <summary>
    /// Must be assigned before any Add method runs; the same counter numbers every category.
    /// </summary>
    public ChallengesIdGenerator idGenerator;

    /// <summary>
    /// The groups start non-null, so the Add and Remove methods reach the inner lists directly.
    /// </summary>
    public VictoryChallenges victoryChallenges = new VictoryChallenges();
    public HealthChallenges healthChallenges = new HealthChallenges();
    public JinraiChallenges jinraiChallenges = new JinraiChallenges();
    public SpiritChallenges spiritChallenges = new SpiritChallenges();
    public SymbolChallenges symbolChallenges = new SymbolChallenges();
    public BoostChallenges boostChallenges = new BoostChallenges();
    public ComboChallenges comboChallenges = new ComboChallenges();
    public PassiveBonusChallenges passiveBonusChallenges = new PassiveBonusChallenges();
    public StuffChallenges stuffChallenges = new StuffChallenges();
    public ReactionChallenges reactionChallenges = new ReactionChallenges();

    public void AddVictoryChallenge()
    {
        VictoryChallenge newChallenge = new VictoryChallenge();
        // For example, a generator standing at 5 gives this challenge id 5 and moves to 6, so the
        // next challenge of any kind gets 6.
        newChallenge.id = idGenerator.GetUniqueID();
        victoryChallenges.victoryChallenges.Add(newChallenge);
    }

    public void AddHealthChallenge()
    {
        HealthChallenge newChallenge = new HealthChallenge();
        newChallenge.id = idGenerator.GetUniqueID();
        healthChallenges.healthChallenges.Add(newChallenge);
    }

    public void AddJinraiChallenge()
    {
        JinraiChallenge newChallenge = new JinraiChallenge();
        newChallenge.id = idGenerator.GetUniqueID();
        jinraiChallenges.jinraiChallenges.Add(newChallenge);
    }

    public void AddSpiritChallenge()
    {
        SpiritChallenge newChallenge = new SpiritChallenge();
        newChallenge.id = idGenerator.GetUniqueID();
        spiritChallenges.spiritChallenges.Add(newChallenge);
    }

    public void AddSymbolChallenge()
    {
        SymbolChallenge newChallenge = new SymbolChallenge();
        newChallenge.id = idGenerator.GetUniqueID();
        symbolChallenges.symbolChallenges.Add(newChallenge);
    }

    public void AddBoostChallenge()
    {
        BoostChallenge newChallenge = new BoostChallenge();
        newChallenge.id = idGenerator.GetUniqueID();
        boostChallenges.boostChallenges.Add(newChallenge);
    }

    public void AddComboChallenge()
    {
        ComboChallenge newChallenge = new ComboChallenge();
        newChallenge.id = idGenerator.GetUniqueID();
        comboChallenges.comboChallenges.Add(newChallenge);
    }

    public void AddPassiveBonusChallenge()
    {
        PassiveBonusChallenge newChallenge = new PassiveBonusChallenge();
        newChallenge.id = idGenerator.GetUniqueID();
        passiveBonusChallenges.passiveBonusChallenges.Add(newChallenge);
    }

    public void AddStuffChallenge()
    {
        StuffChallenge newChallenge = new StuffChallenge();
        newChallenge.id = idGenerator.GetUniqueID();
        stuffChallenges.stuffChallenges.Add(newChallenge);
    }

    public void AddReactionChallenge()
    {
        ReactionChallenge newChallenge = new ReactionChallenge();
        newChallenge.id = idGenerator.GetUniqueID();
        reactionChallenges.reactionChallenges.Add(newChallenge);
    }

    /// <summary>
    /// List.Remove drops the first equal entry and does nothing when the challenge is absent; the
    /// generator only counts up, so it does not hand out a removed id again.
    /// </summary>
    public void RemoveVictoryChallenge(VictoryChallenge challenge)
    {
        victoryChallenges.victoryChallenges.Remove(challenge);
    }

    public void RemoveHealthChallenge(HealthChallenge challenge)
    {
        healthChallenges.healthChallenges.Remove(challenge);
    }

    public void RemoveJinraiChallenge(JinraiChallenge challenge)
    {
        jinraiChallenges.jinraiChallenges.Remove(challenge);
    }

    public void RemoveSpiritChallenge(SpiritChallenge challenge)
    {
        spiritChallenges.spiritChallenges.Remove(challenge);
    }

    public void RemoveSymbolChallenge(SymbolChallenge challenge)
    {
        symbolChallenges.symbolChallenges.Remove(challenge);
    }

    public void RemoveBoostChallenge(BoostChallenge challenge)
    {
        boostChallenges.boostChallenges.Remove(challenge);
    }

    public void RemoveComboChallenge(ComboChallenge challenge)
    {
        comboChallenges.comboChallenges.Remove(challenge);
    }

    public void RemovePassiveBonusChallenge(PassiveBonusChallenge challenge)
    {
        passiveBonusChallenges.passiveBonusChallenges.Remove(challenge);
    }

    public void RemoveStuffChallenge(StuffChallenge challenge)
    {
        stuffChallenges.stuffChallenges.Remove(challenge);
    }

    public void RemoveReactionChallenge(ReactionChallenge challenge)
    {
        reactionChallenges.reactionChallenges.Remove(challenge);
    }

    /// <summary>
    /// Generic BaseC adds are ignored here; challenges enter only through the typed Add methods.
    /// </summary>
    public override void Add(BaseC item)
    {
    }

    public override void Remove(BaseC item)
    {
    }
}
