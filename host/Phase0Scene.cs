using IALogic;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Phase0", the search for an opponent: the two players' cards, Phase0Manager with its back
/// button, friend time-out bar, versus and dark spirit panels; the network managers (kept across
/// scenes, so made only when none is left from an earlier search); Player2Mgr and, under it, the
/// bot that plays when no one is found, both kept into "SystemFight".
/// </summary>
public static class Phase0Scene
{
    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        new GameObject("PopUpManager").AddComponent<PopUpManager>();
        new GameObject("SpiritBank").AddComponent<SpiritBank>();

        if (PhotonConnectionManager.instance == null)
        {
            new GameObject("PhotonConnectionManager").AddComponent<PhotonConnectionManager>();
        }
        // The rooms and calls of the network are relayed by the game's server.
        PhotonNetwork.relayUrl = RestIO.instance.serverUrl;
        if (PhotonGameNetwork.instance == null)
        {
            var network = new GameObject("PhotonGameNetwork");
            network.AddComponent<PhotonView>();
            var game = network.AddComponent<PhotonGameNetwork>();
            game.playerProfil = GameManager.instance.playerProfil;
            // How long a revenge request waits for the answer.
            game.timeout = 10;
        }

        var root = new GameObject("Phase0Manager");
        root.SetActive(false);
        var manager = root.AddComponent<Phase0Manager>();
        manager.playerProfile = GameManager.instance.playerProfil;
        manager.readyLockTimeout = 3;
        manager.backButton = FirstScene.Button(canvas, "Back", manager.ReturnArena);
        var friendTimeout = FirstScene.Child(canvas, "FriendTimeout");
        manager.timeoutBar = FirstScene.Child(friendTimeout, "Bar").AddComponent<Image>();
        friendTimeout.SetActive(false);
        manager.versus = FirstScene.Child(canvas, "Versus");
        manager.versus.SetActive(false);
        manager.darkSpiritCanvasGO = FirstScene.Child(canvas, "DarkSpirit");
        manager.darkSpiritSkin = FirstScene.Child(manager.darkSpiritCanvasGO, "Skin").AddComponent<Image>();
        manager.darkSpiritCanvasGO.SetActive(false);

        Card(canvas, "Player1", Player.Player1);
        var player2 = new GameObject("Player2Mgr");
        player2.SetActive(false);
        var opponent = player2.AddComponent<Player2Mgr>();
        opponent.playerInfo = Card(canvas, "Player2", Player.Player2);
        opponent.playerInfo.gameObject.AddComponent<Animator>();

        var bot = FirstScene.Child(player2, "Bot");
        var tree = bot.AddComponent<BehaviorTree>();
        tree.externalBehavior = Resources.Load<ExternalBehavior>("Bots/Main");
        tree.restartWhenComplete = true;
        bot.AddComponent<BaseBot>().profils = Resources.Load<BTProfils>("Bots/Profils");

        player2.SetActive(true);
        root.SetActive(true);
    }

    private static PlayerInfo Card(GameObject canvas, string name, Player player)
    {
        var card = FirstScene.Child(canvas, name);
        card.SetActive(false);
        var info = card.AddComponent<PlayerInfo>();
        info.player = player;
        info.playerName = FirstScene.Child(card, "Name").AddComponent<Text>();
        info.spirit = FirstScene.Child(card, "Spirit").AddComponent<Image>();
        info.spiritName = FirstScene.Child(card, "SpiritName").AddComponent<Text>();
        info.rank = FirstScene.Child(card, "Rank").AddComponent<Text>();
        info.playerLevel = FirstScene.Child(card, "Level").AddComponent<Text>();
        info.rankIcon = FirstScene.Child(card, "RankIcon").AddComponent<Image>();
        info.levelIcon = FirstScene.Child(card, "LevelIcon").AddComponent<Image>();
        info.playerAvatar = FirstScene.Child(card, "Avatar").AddComponent<Image>();
        info.level1 = Resources.Load<Sprite>("Rank/Level1");
        info.level2 = Resources.Load<Sprite>("Rank/Level2");
        info.level3 = Resources.Load<Sprite>("Rank/Level3");
        card.SetActive(true);
        return info;
    }
}
