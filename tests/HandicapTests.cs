using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 8: a jinrai traced on the glyph raises its handicap on the adversary; the handicaps' rules.
/// </summary>
public class HandicapTests
{
    /// <summary>
    /// HappyTrick (slot 1, 30 doki) after three won attacks: untraced, it fails and costs nothing;
    /// traced, it hurts the bot, costs its doki and slows the bot's reactions (ReactTimer) for
    /// its two slots.
    /// </summary>
    [Fact]
    public void TracedJinraiRaisesItsHandicapOnTheBot()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "tracer@example.com", new[] { 1 });
            // The bot plays Rock until it predicts Paper (fifth exchange), then Scissors.
            player.symbol = n => n <= 4 ? "Paper" : "Rock";
            player.jinrai = n => n >= 4 ? "Rock" : null;
            player.trace = false;
            player.Until(() => player.exchange == 4, "the fourth exchange");
            Assert.Equal(Symbol.SymbolType.Rock, FightSystem.instance.LastChoosenJinraiP1);
            int doki = player.Fighter(Player.Player1).DokiManager.DokiPoint;
            Assert.True(doki >= 30);
            GameObject glyph = GameObject.Find("Canvas/Glyph");
            player.Until(() => glyph.transform.Find("Star_0") != null, "the glyph");
            int botLife = FightTests.Life(run, "RightLB");
            player.Until(() => glyph.transform.Find("Star_0") == null, "the glyph's cancel");
            player.Until(() => player.exchange == 5, "the fifth exchange");
            Assert.Equal(doki, player.Fighter(Player.Player1).DokiManager.DokiPoint);
            Assert.True(FightTests.Life(run, "RightLB") < botLife);

            player.trace = true;
            GameObject state = GameObject.Find("Canvas/RightLB/States").transform.GetChild(0).gameObject;
            player.Until(() => state.activeSelf, "the handicap's icon");
            Assert.Equal(SymbolFight.FightType.Benefit, player.lastFight);
            Assert.Equal("ReactTimerHandicap", state.name);
            Assert.Equal(doki - 30, player.Fighter(Player.Player1).DokiManager.DokiPoint);
            Assert.True(FighterManager.instance.Fighters[1].barAnimator.IsPlayerStateActive("ReactTimerHandicap"));
            player.Until(() => !state.activeSelf, "the handicap's end");
            Assert.Equal(7, player.exchange);
        }
    }

    /// <summary>
    /// A SwitchSymbol raised on the player changes the symbol pressed, until it ends; raised again
    /// it lasts anew; a failed roll shows the jinrai's fail; an antidote cures it.
    /// </summary>
    [Fact]
    public void HandicapsSwitchEndFailAndAreCured()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "handicapped@example.com", null, userId =>
            {
                run.server.Store.Profile(userId)["passiveId"] = 1;
                GameManager.instance.playerProfil.user.passiveId = 1;
            });
            player.symbol = n => null;
            SymbolPanelAnimation panel = SymbolPanelAnimation.instance;
            player.Until(() => panel.canInteract, "the first panel");
            Assert.True(Raise("100"));
            Assert.False(Raise("100"));
            run.Do("press Canvas/SymbolPanel/Rock");
            Assert.NotEqual(Symbol.SymbolType.Rock, FightSystem.instance.LastChoosenSymbolP1);
            Assert.IsType<SwitchSymbolHandicap>(panel.switchSymbol);

            // Raised again in the first slot, it lasts its two slots from there.
            player.Until(() => player.exchange == 2 && panel.canInteract, "the second panel");
            Assert.IsType<SwitchSymbolHandicap>(panel.switchSymbol);
            player.Until(() => player.exchange == 3 && panel.canInteract, "the third panel");
            Assert.IsType<SwitchSymbolNormal>(panel.switchSymbol);
            run.Do("press Canvas/SymbolPanel/Rock");
            Assert.Equal(Symbol.SymbolType.Rock, FightSystem.instance.LastChoosenSymbolP1);

            GameObject fail = GameObject.Find("HandicapMgr").transform.Find("JinraiFail").gameObject;
            Assert.False(Raise("0"));
            player.Until(() => fail.activeSelf, "the jinrai's fail");

            // The player's antidote cures the bot's handicap, once.
            Assert.True(Raise("100"));
            Assert.True(HandicapMgr.Instance.CheckCure(Player.Player2));
            player.Until(() => panel.switchSymbol is SwitchSymbolNormal, "the cure");
            Assert.False(FightPassiveBonusManager.TypeIsActive(PassiveBonusType.Antidote, Player.Player1));
            Assert.False(HandicapMgr.Instance.CheckCure(Player.Player2));
        }
    }

    /// <summary>
    /// Each player's SwitchSymbol lasts on its own: the bot's raised again lasts anew, the
    /// player's, raised with it, ends first.
    /// </summary>
    [Fact]
    public void ReRaisedHandicapLastsAnewForItsPlayerOnly()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "both@example.com");
            player.symbol = n => null;
            var ended = new List<Player>();
            HandicapMgr.Instance.OnHandicap += (handicaps, active, launchedPlayer, duration) => { if (!active) ended.Add(launchedPlayer); };
            SymbolPanelAnimation panel = SymbolPanelAnimation.instance;
            player.Until(() => panel.canInteract, "the first panel");
            Assert.True(Raise("100", Player.Player1));
            Assert.True(Raise("100"));
            player.Until(() => player.exchange == 2 && panel.canInteract, "the second panel");
            Assert.False(Raise("100"));
            player.Until(() => ended.Count > 0, "a handicap's end");
            Assert.Equal(Player.Player1, ended[0]);
        }
    }

    /// <summary>
    /// A glyph of more stars than its grid holds in a path is traced as far as its path goes.
    /// </summary>
    [Fact]
    public void GlyphWithoutAFullPathIsTracedAsFound()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "stars@example.com", new[] { 1 });
            player.symbol = n => n <= 4 ? "Paper" : "Rock";
            player.jinrai = n => n >= 4 ? "Rock" : null;
            Glyph.instance.nbStar = 30;
            GameObject state = GameObject.Find("Canvas/RightLB/States").transform.GetChild(0).gameObject;
            player.Until(() => state.activeSelf, "the handicap's icon");
            Assert.Equal("ReactTimerHandicap", state.name);
        }
    }

    /// <summary>
    /// A won SwitchSymbol (75 % roll given) of the bot (or the player), as its jinrai raises it.
    /// </summary>
    private static bool Raise(string successRate, Player player = Player.Player2)
    {
        var handicap = new SwitchSymbolHandicap();
        return handicap.Init(new[] { successRate }, 2, player)
            && HandicapMgr.Instance.RaiseHandicap(new List<IHandicap> { new SwitchSymbolNormal(), handicap }, true, 2, player);
    }
}
