using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays each player's side of a symbol fight on the fight scene and tells the FightSystem when
/// it is over (animationTime seconds). A side's fight is told from that side (Benefit: its symbol
/// won): its won jinrai is launched, then its successful reaction deals its damage to the
/// adversary.
/// </summary>
public class FightInterpretor : MonoBehaviour
{
    public static FightInterpretor instance;

    public float animationTime = 1.5f;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void SendFightSymbol(SymbolFight fight, Player player, Action animationEnded, float successReact, int categoryReact)
    {
        StartCoroutine(PlayFight(fight, player, animationEnded));
    }

    private IEnumerator PlayFight(SymbolFight fight, Player player, Action animationEnded)
    {
        Player adversary = player.GetAdversary();
        if (fight.jinrai != null && fight.jinRaiSuccess)
        {
            FightSystem.instance.TryLaunchJinRai(fight.fightType, player, fight.jinrai);
            LaunchJinrai(GameManager.instance.JinraisItems.GetFromId(fight.jinrai.jinRaiId), fight.jinrai.level - 1, player);
        }
        if (fight.fightSuccess)
        {
            FighterManager.instance.Fighters[(int)adversary].LifeFighter.MakeDamages(GetDamages(player, fight.damageFactor), ComboManager.PointState.Damage, true);
        }

        yield return new WaitForSeconds(animationTime);
        if (player == Player.Player1)
        {
            StartCoroutine(FightSystemUI.instance.StopThunderAnim());
        }
        if (animationEnded != null)
        {
            animationEnded();
        }
    }

    /// <summary>
    /// The damage rule: the attacker's attack times the reaction's damage factor, lessened by the
    /// adversary's defence (100 defence halves it).
    /// </summary>
    public static float GetDamages(Player attacker, float damageFactor)
    {
        StatsManager stats = GameManager.instance.statsManager;
        return Mathf.Round(stats.GetFinalAttack(attacker) * damageFactor * 100f / (100f + stats.GetFinalDefense(attacker.GetAdversary())));
    }

    /// <summary>
    /// A won jinrai at its level (from 0): its power heals its launcher (above 0) or hurts the adversary
    /// (below 0), its modifiers apply to both, and it raises its handicap on the adversary, which
    /// the adversary's antidote then cures.
    /// </summary>
    private void LaunchJinrai(JinRai jinrai, int level, Player player)
    {
        Player adversary = player.GetAdversary();
        float power = level >= 0 && level < jinrai.power.Length ? jinrai.power[level] : 0f;
        if (power > 0f)
        {
            FighterManager.instance.Fighters[(int)player].LifeFighter.AddCurrentLife(power, false, true);
        }
        else if (power < 0f)
        {
            FighterManager.instance.Fighters[(int)adversary].LifeFighter.MakeDamages(power, ComboManager.PointState.Damage, true);
        }
        if (level >= 0 && level < jinrai.statModifier.Length && jinrai.statModifier[level] != null)
        {
            jinrai.statModifier[level].Apply(player);
        }
        if (level >= 0 && level < jinrai.opponentStatModifier.Length && jinrai.opponentStatModifier[level] != null)
        {
            jinrai.opponentStatModifier[level].Apply(adversary);
        }

        if (!string.IsNullOrEmpty(jinrai.handicap))
        {
            IHandicap normal = (IHandicap)Activator.CreateInstance(Type.GetType(jinrai.handicap + "Normal"));
            IHandicap handicap = (IHandicap)Activator.CreateInstance(Type.GetType(jinrai.handicap + "Handicap"));
            if (handicap.Init(jinrai.handicapParameters, jinrai.handicapDuration, player))
            {
                if (HandicapMgr.Instance.RaiseHandicap(new List<IHandicap> { normal, handicap }, true, jinrai.handicapDuration, player))
                {
                    FighterManager.instance.Fighters[(int)adversary].barAnimator.HandicapRaises(handicap.GetType().ToString(), true, handicap.GetDescription(), jinrai.handicapDuration);
                }
                HandicapMgr.Instance.ExecuteHandicapLate();
                HandicapMgr.Instance.CheckCure(player);
            }
        }
    }
}
