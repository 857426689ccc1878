using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 7: a fight against the bot, its exchanges, reactions, damage, doki and its end.
/// </summary>
public class FightTests
{
    internal static int Life(GameRun run, string bar)
    {
        return int.Parse(run.Shown("Canvas/" + bar + "/LifePoints").Split('/')[0]);
    }

    /// <summary>
    /// The fighters' attack (spirit and equipment; the bot plays the player's equipment), at equal
    /// life.
    /// </summary>
    internal static Action<int> Attacks(int player, int bot)
    {
        return userId =>
        {
            GameManager.instance.spiritStats.GetFromSpiritId(1).maxAttack = player;
            GameManager.instance.spiritStats.GetFromSpiritId(2).maxAttack = bot;
            GameManager.instance.spiritStats.GetFromSpiritId(2).maxHealth = 1000;
            GameManager.instance.userWeapons.list.ForEach(w => w.statModifier = new StatModifier());
            GameManager.instance.userShields.list.ForEach(s => s.statModifier = new StatModifier());
        };
    }

    [Fact]
    public void PlayerFightsTheBotToTheResults()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "fighter@example.com", null, id =>
            {
                run.server.Store.Profile(id)["stats"]["Rank"] = 100;
                GameManager.instance.playerProfil.user.stats.Rank = 100;
            });
            int userId = GameManager.instance.playerProfil.user.userId;
            Assert.Equal("1000 / 1000", run.Shown("Canvas/LeftLB/LifePoints"));
            Assert.Equal("900 / 900", run.Shown("Canvas/RightLB/LifePoints"));
            // The rank that a loss costs is taken at the start (16 between equal ranks).
            run.Until(() => (int)run.server.Store.Profile(userId)["stats"]["Rank"] == 84, "the rank committed");

            // Paper beats the bot's first Rock: the attack hurts the bot and gains doki.
            player.Until(() => player.exchange == 2, "the second exchange");
            Assert.Equal(SymbolFight.FightType.Benefit, player.lastFight);
            Assert.True(Life(run, "RightLB") < 900);
            Assert.True(player.Fighter(Player.Player1).DokiManager.DokiPoint > 0);

            player.ToTheResults();
            Assert.Contains(player.info, new[] { "TimeOutKO", "K.O", "PerfectKO" });
            Assert.Equal(player.Fighter(Player.Player1).LifeFighter.pCurrentLifePoints > player.Fighter(Player.Player2).LifeFighter.pCurrentLifePoints,
                         FighterManager.instance.IsP1Winner);
        }
    }

    /// <summary>
    /// No press plays the symbol of the player's highest stat, then the last one; a second press
    /// is ignored; a jinrai needs its doki; a wrong reaction misses and deals nothing.
    /// </summary>
    [Fact]
    public void SymbolsJinraiAndReactionsFollowTheRules()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "rules@example.com", new[] { 1 }, userId =>
            {
                run.server.Store.Profile(userId)["stats"]["Paper"] = 3;
                GameManager.instance.playerProfil.user.stats.Paper = 3;
            });
            player.symbol = n => n < 3 ? null : "Rock";
            player.react = (n, fight) => n == 3 ? "Defend" : null;
            player.Until(() => player.exchange == 2, "the second exchange");
            Assert.Equal(Symbol.SymbolType.Paper, player.played);
            player.Until(() => player.exchange == 3, "the third exchange");
            Assert.Equal(Symbol.SymbolType.Paper, player.played);

            // Rock, then Scissors is ignored; slot 1's jinrai (30 doki) is not offered.
            run.Do("press Canvas/SymbolPanel/Scissors", "press Canvas/SymbolPanel/Jinrai/Rock");
            Assert.Equal(Symbol.SymbolType.Rock, FightSystem.instance.LastChoosenSymbolP1);
            Assert.Equal(Symbol.SymbolType.None, FightSystem.instance.LastChoosenJinraiP1);
            Assert.DoesNotContain("Show", GameObject.Find("Canvas/SymbolPanel/Jinrai/Rock").GetComponent<Animator>().triggersSet);

            // Rock meets the bot's Rock: defending a draw misses; the player dealt nothing.
            Transform reacts = GameObject.Find("Canvas/Reacts").transform;
            player.Until(() => reacts.childCount == 3, "the third reaction");
            Assert.Equal(SymbolFight.FightType.Draw, player.lastFight);
            Assert.Equal("Miss", reacts.GetChild(2).GetComponentInChildren<Image>().sprite.name);
            Assert.Equal(900, Life(run, "RightLB"));
        }
    }

    /// <summary>
    /// A fighter's effects preload, though one kept in place (denyBone) has no prefab.
    /// </summary>
    [Fact]
    public void EffectsPreloadWithoutAPrefab()
    {
        using (var run = new GameRun().Start())
        {
            new FightPlayer(run, "effects@example.com");
            ObjectPooler pooler = UnityEngine.Object.FindObjectOfType<ObjectPooler>();
            var effect = new ParticleAnimation { particle = string.Empty, denyBone = true };
            var animation = new SpiritAnimation { action = SpiritAnimation.Actions.AtkOk, particles = new List<ParticleAnimationList> { new ParticleAnimationList(0) } };
            animation.particles[0].particleList.Add(effect);
            pooler.StartCoroutine(pooler.SetPrefabs(new[] { animation }));
            run.Until(() => pooler.isReady, "the effects preloaded");
            Assert.Equal(effect, pooler.atkOk.Single().particleAnim);
        }
    }

    /// <summary>
    /// A K.O by a fighter at full life is perfect; a time-out at equal life is won by both.
    /// </summary>
    [Fact]
    public void KnockOutAndTimeOutFollowTheLife()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "strong@example.com", null, Attacks(5000, 0));
            player.ToTheResults();
            Assert.Equal("PerfectKO", player.info);
            Assert.Equal(1, player.exchange);
            Assert.True(FighterManager.instance.IsP1Winner && !FighterManager.instance.IsP2Winner);
        }
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "harmless@example.com", null, Attacks(0, 0));
            player.ToTheResults();
            Assert.Equal("TimeOutKO", player.info);
            Assert.True(FighterManager.instance.IsP1Winner && FighterManager.instance.IsP2Winner);
        }
    }
}
