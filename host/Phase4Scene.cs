using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Phase4", the results after a fight: the results screen (FightOptions with both players'
/// cards) and the bot event's updater.
/// </summary>
public static class Phase4Scene
{
    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        new GameObject("PopUpManager").AddComponent<PopUpManager>();

        var go = FirstScene.Child(canvas, "FightOptions");
        go.SetActive(false);
        var options = go.AddComponent<FightOptions>();
        options.backgroundImg = go.AddComponent<Image>();
        options.victoryP1Image = FirstScene.Child(go, "VictoryP1").AddComponent<Image>();
        options.victoryP2Image = FirstScene.Child(go, "VictoryP2").AddComponent<Image>();
        options.spiritImage = FirstScene.Child(go, "Spirit").AddComponent<Image>();
        options.victorySprite = Resources.Load<Sprite>("Phase4/Victory");
        options.victoryBackgroundSprite = Resources.Load<Sprite>("Phase4/VictoryBackground");
        options.defeatSprite = Resources.Load<Sprite>("Phase4/Defeat");
        options.defeatBackgroundSprite = Resources.Load<Sprite>("Phase4/DefeatBackground");
        options.dojoButton = FirstScene.Child(go, "Dojo").AddComponent<Button>();
        options.revengeButton = FirstScene.Child(go, "Revenge").AddComponent<Button>();
        options.addFriend = FirstScene.Child(go, "AddFriend").AddComponent<Button>();
        options.homeButton = FirstScene.Child(go, "Home").AddComponent<Button>();
        options.player1Infos = Card(go, "Player1", Player.Player1);
        options.player2Infos = Card(go, "Player2", Player.Player2);
        go.SetActive(true);

        new GameObject("IABossEventUpdater").AddComponent<IABossEventUpdater>();
    }

    /// <summary>
    /// A player's card: name, spirit, rank and level.
    /// </summary>
    private static PlayerInfo Card(GameObject parent, string name, Player player)
    {
        var go = FirstScene.Child(parent, name);
        go.SetActive(false);
        var card = go.AddComponent<PlayerInfo>();
        card.player = player;
        card.isP0 = false;
        card.playerName = FirstScene.Child(go, "Name").AddComponent<Text>();
        card.spirit = FirstScene.Child(go, "Spirit").AddComponent<Image>();
        card.spiritName = FirstScene.Child(go, "SpiritName").AddComponent<Text>();
        card.rank = FirstScene.Child(go, "Rank").AddComponent<Text>();
        card.rankIcon = FirstScene.Child(go, "RankIcon").AddComponent<Image>();
        card.levelIcon = FirstScene.Child(go, "LevelIcon").AddComponent<Image>();
        card.playerLevel = FirstScene.Child(go, "Level").AddComponent<Text>();
        card.playerAvatar = FirstScene.Child(go, "Avatar").AddComponent<Image>();
        go.SetActive(true);
        return card;
    }
}
