using UnityEngine;

/// <summary>
/// The boss event's rule "BossLifeBar" (Resources/Data/bossEventRules.json): the boss's life bar is
/// shared by every participant, so at the fight's end the damage done to the boss is sent as the
/// player's score.
/// </summary>
public class BossLifeBarRule : BaseBERule
{
    public BossLifeBarRule(int eventId) : base(eventId)
    {
    }

    protected override void StateEnter(State state)
    {
        if (state == State.End)
        {
            LifeFighter boss = FighterManager.instance.Fighters[(int)Player.Player2].LifeFighter;
            GameManager.instance.bossEvents.ComitScore(Mathf.RoundToInt(boss.LifeMax - boss.pCurrentLifePoints), null, null);
        }
    }

    protected override void StateExit(State state)
    {
    }
}
