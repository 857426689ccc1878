using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A player in a fight against the bot, playing through the fight screen's buttons: at each symbol
/// panel the symbol (and jinrai) of that exchange, at each react panel the reaction, and the
/// glyph's stars in their order.
/// </summary>
internal sealed class FightPlayer
{
    private const string Panel = "Canvas/SymbolPanel/";
    private readonly GameRun _run;
    private int _panels, _reacts, _frame = -1;

    /// <summary>
    /// Exchanges so far (symbol panels shown), from 1.
    /// </summary>
    public int exchange;
    /// <summary>
    /// By exchange: the symbol pressed (null: none), the jinrai slot pressed after it (null: none).
    /// </summary>
    public Func<int, string> symbol = n => "Paper";
    public Func<int, string> jinrai = n => null;
    /// <summary>
    /// By exchange and the fight's outcome for the player: "Attack", "Defend" or null (wait).
    /// </summary>
    public Func<int, SymbolFight.FightType, string> react = (n, fight) => fight == SymbolFight.FightType.Benefit ? "Attack" : fight == SymbolFight.FightType.Disadvantage ? "Defend" : null;
    public bool trace = true;
    /// <summary>
    /// The last exchange's symbols and its outcome for the player.
    /// </summary>
    public Symbol.SymbolType played, botPlayed;
    public SymbolFight.FightType lastFight;
    /// <summary>
    /// The fight's last message ("Fight !", "K.O"...).
    /// </summary>
    public string info;
    /// <summary>
    /// Frames at about real time, for a fight against another player's game.
    /// </summary>
    public bool paced;

    /// <summary>
    /// A new player (owning jinraiIds, the first ones in the arena's slots 1, 2...) searches,
    /// meets the bot after the time-out and the fight says "Fight !". setup gets the user id of the
    /// new player in "Main Menu".
    /// </summary>
    public FightPlayer(GameRun run, string email, int[] jinraiIds = null, Action<int> setup = null)
    {
        _run = run;
        int userId = ArenaTests.NewPlayer(run, email, jinraiIds ?? new int[0]);
        if (setup != null)
        {
            setup(userId);
        }
        ArenaTests.OpenLobby(run);
        for (int i = 0; jinraiIds != null && i < jinraiIds.Length; i++)
        {
            string name = GameManager.instance.JinraisItems.GetFromId(jinraiIds[i]).name;
            run.Do("press Canvas/Arena/Arena/Jinrais/Slot" + (i + 1), "press Canvas/Arena/JinraiSelector/Jinrais/" + name, "press Canvas/Arena/JinraiSelector/OK");
            run.Until(() => GameObject.Find("Canvas/Arena/Arena/Jinrais/Slot" + (i + 1) + "/Icon") != null, "the jinrai in its slot");
        }
        run.Do("press Canvas/Arena/Arena/Start", "press Canvas/EnergyEmpty(Clone)/Pub");
        Meet();
    }

    /// <summary>
    /// The player of a fight that is coming.
    /// </summary>
    public FightPlayer(GameRun run)
    {
        _run = run;
    }

    public void Meet()
    {
        _run.Until(() => SceneManager.GetActiveScene().name == "SystemFight", "the fight");
        _run.Until(() => InfoText.instance.text.text == "Fight !", "\"Fight !\"");
    }

    public Fighter Fighter(Player player)
    {
        return FighterManager.instance.Fighters[(int)player];
    }

    public void Until(Func<bool> done, string what)
    {
        Func<bool> condition = () =>
        {
            Frame();
            return done();
        };
        if (paced)
        {
            MatchmakingTests.Paced(condition, what, 30, 1);
        }
        else
        {
            _run.Until(condition, what);
        }
    }

    public void ToTheResults()
    {
        Until(() => SceneManager.GetActiveScene().name == "Phase4", "the results");
    }

    private void Frame()
    {
        // Once a frame: what the player does shows from the next one.
        if (SceneManager.GetActiveScene().name != "SystemFight" || _frame == Time.frameCount)
        {
            return;
        }
        _frame = Time.frameCount;
        info = InfoText.instance.text.text;
        int panels = FightSystemUI.instance.symbolPanelAnimation.symbolPanelAnimator.triggersSet.Count(t => t == "Show");
        if (panels > _panels)
        {
            _panels = panels;
            exchange++;
            if (symbol(exchange) != null)
            {
                _run.Do("press " + Panel + symbol(exchange));
            }
            if (jinrai(exchange) != null)
            {
                _run.Do("press " + Panel + "Jinrai/" + jinrai(exchange));
            }
        }
        int reacts = FightSystemUI.instance.reactPanelAnimation.reactPanelAnimator.triggersSet.Count(t => t == "Show");
        if (reacts > _reacts)
        {
            _reacts = reacts;
            played = FightSystem.instance.LastChoosenSymbolP1;
            botPlayed = FightSystem.instance.LastChoosenSymbolP2;
            lastFight = new SymbolFight().FightSymbol(played, botPlayed);
            string action = react(exchange, lastFight);
            if (action != null)
            {
                _run.Do("press Canvas/ReactPanel/" + action);
            }
        }
        for (int i = 0; trace && GameObject.Find("Canvas/Glyph/Star_" + i) != null; i++)
        {
            _run.Do("press Canvas/Glyph/Star_" + i);
        }
    }
}
