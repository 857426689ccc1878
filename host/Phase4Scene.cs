/*
 * Builds the post-fight results scene from plain GameObjects: a canvas holding the FightOptions
 * panel with its buttons, two player cards, a bonus panel and the reward animator, plus a pop-up
 * manager and a bot boss-event updater. Objects are kept inactive while their fields are filled
 * and are switched on once wiring is done. Rewards adds the Animator that Build later hangs the
 * results' clip ends on, so it must run before those OnClipEnd calls. Rewards also reads the
 * cards' rank text and icon and the home button, so those are built first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Phase4", the results after a fight: the results screen (FightOptions with both players'
/// cards, its buttons), the rewards' steps (RewardAnimator), the boss recap, the bot event's
/// updater, and the clip ends that the results wait on.
/// </summary>
public static partial class Phase4Scene
{
    public static void Build()
    {
        // Every screen object below hangs from this canvas.
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        new GameObject("PopUpManager").AddComponent<PopUpManager>();
        // Templates stays inactive so anything parented under it, such as the level-up object
        // built in Rewards, stays hidden.
        var templates = new GameObject("Templates");
        templates.SetActive(false);

        // The panel stays inactive while its fields and clip ends are set, and is switched on only
        // at the end of Build.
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
        // Each button is a named child of the panel whose click calls the given FightOptions
        // method.
        options.dojoButton = FirstScene.Button(go, "Dojo", options.GoToFighersSeeker);
        options.revengeButton = FirstScene.Button(go, "Revenge", options.AskRevenge);
        options.addFriend = FirstScene.Button(go, "AddFriend", options.SendFriendRequest);
        options.homeButton = FirstScene.Button(go, "Home", options.GoToMainMenu);
        // The cards are built before Rewards, which reuses their Rank and RankIcon for the
        // per-player rank managers.
        options.player1Infos = Card(go, "Player1", Player.Player1);
        options.player2Infos = Card(go, "Player2", Player.Player2);
        options.bonusManager = FirstScene.Child(go, "Bonus").AddComponent<Phase4Bonus>();
        // The bonus panel starts hidden; its Confirm button is its own child, so it shows and
        // hides with it.
        options.bonusManager.gameObject.SetActive(false);
        FirstScene.Button(options.bonusManager.gameObject, "Confirm", options.bonusManager.Confirm);
        // Rewards puts the results Animator on this panel object, not on the Rewards child, and
        // stores it as P4Animator; the same object is also stored in options.rewardsAnimator.
        var rewards = options.rewardsAnimator = Rewards(go, templates, options);

        // The results' clip: its end starts the rewards; the boss recap's shows the damage done,
        // then the rewards.
        var boss = FirstScene.Child(go, "BossInfo").AddComponent<BossInfoDisplayer>();
        boss.inflictedDamage = FirstScene.Child(boss.gameObject, "InflictedDamage").AddComponent<Text>();
        boss.rank = FirstScene.Child(boss.gameObject, "Rank").AddComponent<Text>();
        // One second after the entry state, the rewards start.
        rewards.P4Animator.OnClipEnd(Animator.EntryState, 1f, options.StartShowReward);
        // Both ends sit on the one ShowBossRecap state: at 0.5 seconds the damage count starts,
        // and at 2 seconds the rewards follow.
        rewards.P4Animator.OnClipEnd("ShowBossRecap", 0.5f, boss.AnimateInflictedDamages);
        rewards.P4Animator.OnClipEnd("ShowBossRecap", 2f, options.ShowRewardAfterBossRecap);
        go.SetActive(true);

        new GameObject("IABossEventUpdater").AddComponent<IABossEventUpdater>();
        Talks(canvas);
    }

    /// <summary>
    /// The rewards' steps: XP, battle points, special reward, energy, rank, and what follows them
    /// (emotes, the ad's minou, the gambling machine). Each step's holder shows while it runs; the
    /// special reward's and the energy's clips tell the animator when they are done.
    /// </summary>
    private static RewardAnimator Rewards(GameObject parent, GameObject templates, FightOptions options)
    {
        // The rewards' objects live under a Rewards child of the FightOptions panel.
        var go = FirstScene.Child(parent, "Rewards");
        var rewards = go.AddComponent<RewardAnimator>();
        // The reward data is a fresh empty FightReward instance, not one loaded from an asset.
        rewards.rewards = ScriptableObject.CreateInstance<FightReward>();
        rewards.P4Animator = parent.AddComponent<Animator>();
        rewards.fightOption = options;
        rewards.canvasGroup = go.AddComponent<CanvasGroup>();
        rewards.blackScreen = FirstScene.Child(go, "BlackScreen").AddComponent<Image>();
        rewards.blackScreenButton = rewards.blackScreen.gameObject.AddComponent<Button>();
        // Tapping the black screen skips the running reward step.
        rewards.blackScreenButton.onClick.AddListener(rewards.SkipReward);
        rewards.fillProgressXPTime = 1f;
        rewards.playerLvlTxt = FirstScene.Child(go, "Level").AddComponent<Text>();
        rewards.playerXpTxt = FirstScene.Child(go, "Xp").AddComponent<Text>();
        rewards.progressBaseXPlayerBar = FirstScene.Child(go, "XpBar").AddComponent<Image>();
        rewards.progressRewardXPlayerBar = FirstScene.Child(go, "XpRewardBar").AddComponent<Image>();
        // The level-up object is built under the inactive Templates root, with a RectTransform and
        // a fixed "Level up" text.
        rewards.levelUpPrefab = FirstScene.Child(templates, "LevelUp");
        rewards.levelUpPrefab.AddComponent<RectTransform>();
        rewards.levelUpPrefab.AddComponent<Text>().text = "Level up";
        rewards.ressourceTarget = FirstScene.Child(go, "RessourceTarget").AddComponent<RectTransform>();

        var holders = FirstScene.Child(go, "Holders");
        // The order sets the indexes used below: 0 XP, 1 Money, 2 SpecialReward, 3 Energy, 4 Rank,
        // 5 Finished. rewardHolders must already have at least six slots.
        string[] names = { "XP", "Money", "SpecialReward", "Energy", "Rank", "Finished" };
        for (int i = 0; i < names.Length; i++)
        {
            rewards.rewardHolders[i] = FirstScene.Child(holders, names[i]);
            rewards.rewardHolders[i].SetActive(false);
        }
        rewards.xpRewardTxt = FirstScene.Child(rewards.rewardHolders[0], "Count").AddComponent<Text>();
        rewards.battlePoints = FirstScene.Child(rewards.rewardHolders[1], "Count").AddComponent<Text>();
        var special = rewards.rewardHolders[2];
        // One second after the special reward holder's entry state, the animator gets the
        // "SpecialRewardGiven" event.
        special.AddComponent<Animator>().OnClipEnd(Animator.EntryState, 1f, () => rewards.EventImplementation("SpecialRewardGiven"));
        rewards.rewardAura = FirstScene.Child(special, "Aura").AddComponent<Image>();
        rewards.rewardSkin = FirstScene.Child(special, "Skin").AddComponent<Image>();
        rewards.rewardCount = FirstScene.Child(special, "Count").AddComponent<Text>();
        var energy = rewards.rewardHolders[3];
        rewards.energyGroup = energy.AddComponent<CanvasGroup>();
        energy.AddComponent<RectTransform>();
        rewards.energyAnimator = energy.AddComponent<Animator>();
        // The energy holder's clip reports "Energy" one second after its entry state.
        rewards.energyAnimator.OnClipEnd(Animator.EntryState, 1f, () => rewards.EventImplementation("Energy"));
        // Passing nulls makes RankManager create its own Rank and RankIcon children under the Rank
        // holder.
        rewards.rankManager = RankManager(rewards.rewardHolders[4], null, null);

        rewards.emotesObject = FirstScene.Child(go, "Emotes");
        rewards.emotesObject.SetActive(false);
        // The emotes start hidden; once their clip has run for a second, "ShowButtons" is sent.
        rewards.emotesObject.AddComponent<Animator>().OnClipEnd(Animator.EntryState, 1f, () => rewards.EventImplementation("ShowButtons"));
        rewards.minouAnimator = FirstScene.Child(go, "Minou").AddComponent<Animator>();
        rewards.minouButton = rewards.minouAnimator.gameObject.AddComponent<Button>();
        // Tapping the minou launches the ad.
        rewards.minouButton.onClick.AddListener(rewards.LaunchAd);
        rewards.gamblingAnimator = FirstScene.Child(go, "Gambling").AddComponent<Animator>();
        // The machine is given the home button, so the button must already be wired (done in Build
        // before Rewards is called).
        rewards.gamblingMachine = MainMenuScene.Machine(rewards.gamblingAnimator.gameObject, options.homeButton);
        // The machine object is shown after the ShowMachine clip has run for 1 second and hidden
        // 0.5 seconds into Hide.
        rewards.gamblingAnimator.OnClipEnd("ShowMachine", 1f, () => rewards.gamblingMachine.gameObject.SetActive(true));
        rewards.gamblingAnimator.OnClipEnd("Hide", 0.5f, () => rewards.gamblingMachine.gameObject.SetActive(false));

        // Each card's existing rank text and icon are reused, so only a RankDelta child is added
        // to the card.
        rewards.player1RankManager = RankManager(options.player1Infos.gameObject, options.player1Infos.rank, options.player1Infos.rankIcon);
        rewards.player2RankManager = RankManager(options.player2Infos.gameObject, options.player2Infos.rank, options.player2Infos.rankIcon);
        return rewards;
    }

    /// <summary>
    /// A rank and the points won or lost (on a card, its rank and icon).
    /// </summary>
    private static RankManager RankManager(GameObject parent, Text rank, Image icon)
    {
        var manager = parent.AddComponent<RankManager>();
        // A null text or icon is replaced by a new child named Rank or RankIcon; a given one is
        // used as is.
        manager.rankTxt = rank ?? FirstScene.Child(parent, "Rank").AddComponent<Text>();
        manager.rankIcon = icon ?? FirstScene.Child(parent, "RankIcon").AddComponent<Image>();
        // The delta text is always a new child, whether or not rank and icon were given.
        manager.deltaTxt = FirstScene.Child(parent, "RankDelta").AddComponent<Text>();
        return manager;
    }

    /// <summary>
    /// A player's card: name, spirit, rank and level.
    /// </summary>
    private static PlayerInfo Card(GameObject parent, string name, Player player)
    {
        var go = FirstScene.Child(parent, name);
        // The card stays inactive while its fields are set, and is switched on just before it is
        // returned.
        go.SetActive(false);
        var card = go.AddComponent<PlayerInfo>();
        card.player = player;
        // Both cards set isP0 to false, and the player field alone tells them apart.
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
