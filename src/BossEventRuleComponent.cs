using UnityEngine;

public class BossEventRuleComponent : MonoBehaviour {

    BaseBERule _beRule;

    /// <summary>
    /// Enters Start at once and waits for the bot to enable its behaviour before entering Fight.
    /// </summary>
    public void Setup (BaseBERule rule)
    {
        _beRule = rule;

        _beRule.SwitchToState(BaseBERule.State.Start);

        //On s'abonne aux changements pour passer l'état de combat
        IALogic.BaseBot.baseInstance.behaviourEnabled += SwitchToFight;
    }

    /// <summary>
    /// Subscribes to FightFinished on every Fight entry, so repeated fights stack End handlers.
    /// </summary>
    void SwitchToFight()
    {
        _beRule.SwitchToState(BaseBERule.State.Fight);

        //On s'abonne pour passer à l'état de fin de combat
        FightSystem.instance.FightFinished += SwitchToEnd;
    }

    void SwitchToEnd()
    {
        _beRule.SwitchToState(BaseBERule.State.End);

        //On ne se désabonne pas de l'état de fin de combat car il peut y avoir répétition
    }
}
