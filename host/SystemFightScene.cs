/*
 * Builds the fight scene: canvas, pop-up manager, an inactive Templates root, standalone managers,
 * the FightSystem root with its screen, two life bars, the glyph, and a FighterManager set to two
 * fighters. The FightSystem, FightSystemUI and FighterManager objects stay inactive while they are
 * wired and are switched on together at the end, in that order. Animator.OnClipEnd registrations
 * stand in for the fight's animation events. StateExit raises IOEventBehaviour enter or exit after
 * a delay, and ShownClip hides an object once its clip has run. SymbolPanel and ReactPanel read
 * GameManager.instance, so the game manager must exist before Build runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "SystemFight": the fight's managers, its screen (intro, symbol and react panels, life bars,
/// scrolls, the jinrai glyph) and the clip ends that the fight waits on.
/// </summary>
public static class SystemFightScene
{
    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        new GameObject("PopUpManager").AddComponent<PopUpManager>();
        var templates = new GameObject("Templates");
        templates.SetActive(false);

        // The round setter is kept to be handed to FightSystem below.
        var roundSetter = new GameObject("RoundSetter").AddComponent<RoundSetter>();
        HandicapManager(templates);
        new GameObject("ComboManager").AddComponent<ComboManager>();
        new GameObject("FightInterpretor").AddComponent<FightInterpretor>();
        new GameObject("DokiReceiver").AddComponent<DokiReceiver>();

        var root = new GameObject("FightSystem");
        // The fight root stays inactive until all its fields are set, near the end of Build.
        root.SetActive(false);
        var fight = root.AddComponent<FightSystem>();
        fight.roundSetter = roundSetter;
        fight.jinraiAnimationManger = root.AddComponent<JinRaiAnimationManager>();
        fight.percheminJ1 = Perchemin(canvas, "PercheminJ1");
        fight.percheminJ2 = Perchemin(canvas, "PercheminJ2");
        // SceneRolls is a root object, not under the canvas; index 0 is player 1's roll and index
        // 1 is player 2's.
        var rolls = new GameObject("SceneRolls");
        fight.sceneRolls = new[] { FirstScene.Child(rolls, "RollP1"), FirstScene.Child(rolls, "RollP2") };

        var info = FirstScene.Child(canvas, "InfoText");
        // InfoText writes to the Text on its own object.
        info.AddComponent<InfoText>().text = info.AddComponent<Text>();

        var uiRoot = FirstScene.Child(canvas, "FightSystemUI");
        uiRoot.SetActive(false);
        var ui = uiRoot.AddComponent<FightSystemUI>();
        ui.lifeBars = Anim(uiRoot, "LifeBars");
        ui.dokiBars = Anim(uiRoot, "DokiBars");
        ui.vortex = Anim(uiRoot, "Vortex");
        ui.introPerchemin = Anim(uiRoot, "IntroPerchemin");
        // On the Start trigger: at 0 seconds Intro is entered, at 1 second Intro is left, and at
        // 1.5 seconds IntroToFight is left (it gets no enter).
        StateExit(ui.introPerchemin, "Start", 0f, "Intro", true);
        StateExit(ui.introPerchemin, "Start", 1f, "Intro", false);
        StateExit(ui.introPerchemin, "Start", 1.5f, "IntroToFight", false);
        ui.janKenPon = Anim(uiRoot, "JanKenPon");
        // JanKenPon is reported left half a second after Start.
        StateExit(ui.janKenPon, "Start", 0.5f, "JanKenPon", false);
        ui.introPercheminP1 = FirstScene.Child(uiRoot, "IntroPercheminP1");
        ui.introPercheminP2 = FirstScene.Child(uiRoot, "IntroPercheminP2");
        ui.allRoll = FirstScene.Child(uiRoot, "AllRoll");
        ui.speedLigneP1 = FirstScene.Child(uiRoot, "SpeedLigneP1");
        ui.speedLigneP2 = FirstScene.Child(uiRoot, "SpeedLigneP2");
        ui.leftSpeedLine = FirstScene.Child(uiRoot, "LeftSpeedLine");
        ui.rightSpeedLine = FirstScene.Child(uiRoot, "RightSpeedLine");
        // The React template sits under the inactive Templates root with an Image child; the
        // Reacts object on the canvas is the transform that ui.displayReactHelper holds.
        ui.reactPrefab = FirstScene.Child(templates, "React");
        FirstScene.Child(ui.reactPrefab, "Image").AddComponent<Image>();
        ui.displayReactHelper = FirstScene.Child(canvas, "Reacts").transform;
        ui.badSprite = Resources.Load<Sprite>("Fight/React/Bad");
        ui.okSprite = Resources.Load<Sprite>("Fight/React/Ok");
        ui.greatSprite = Resources.Load<Sprite>("Fight/React/Great");
        ui.perfectSprite = Resources.Load<Sprite>("Fight/React/Perfect");
        ui.missSprite = Resources.Load<Sprite>("Fight/React/Miss");
        ui.symbolPanelAnimation = SymbolPanel(canvas);
        ui.reactPanelAnimation = ReactPanel(canvas);

        LifeBar(canvas, "LeftLB");
        LifeBar(canvas, "RightLB");
        Glyph(canvas, templates);

        // The fighter count is set while the object is inactive, before it is switched on last.
        var fighters = new GameObject("FighterManager");
        fighters.SetActive(false);
        fighters.AddComponent<FighterManager>().fighterCount = 2;

        // The switch-on order is the fight root, then its UI, then the fighters.
        root.SetActive(true);
        uiRoot.SetActive(true);
        fighters.SetActive(true);
    }

    /// <summary>
    /// The handicap feedback and the jinrai fail effect each play their clip when shown, then hide;
    /// the feedback's end tells the manager (an animation event).
    /// </summary>
    private static void HandicapManager(GameObject templates)
    {
        var go = new GameObject("HandicapMgr");
        var manager = go.AddComponent<HandicapMgr>();
        // When the feedback clip ends, the manager's EventImplementation runs before the object
        // hides.
        manager.feedbackAnimator = ShownClip(go, "Feedback", 1f, () => manager.EventImplementation());
        // The jinrai fail effect has no end action; it only hides.
        manager.faileGo = ShownClip(go, "JinraiFail", 1f, null);
    }

    private static GameObject ShownClip(GameObject parent, string name, float seconds, Action end)
    {
        var go = FirstScene.Child(parent, name);
        // The object starts hidden; one second after its entry state, the end action (if any) runs
        // and the object is hidden again.
        go.SetActive(false);
        go.AddComponent<Animator>().OnClipEnd(Animator.EntryState, seconds, () =>
        {
            if (end != null) end();
            go.SetActive(false);
        });
        return go;
    }

    private static Animator Anim(GameObject parent, string name)
    {
        return FirstScene.Child(parent, name).AddComponent<Animator>();
    }

    /// <summary>
    /// The clip that the trigger starts enters or leaves a state that reports itself
    /// (IOEventBehaviour), after seconds.
    /// </summary>
    private static void StateExit(Animator animator, string trigger, float seconds, string actionName, bool enter)
    {
        // Each call makes its own IOEventBehaviour, so each timed report carries only its own
        // actionName.
        var state = ScriptableObject.CreateInstance<IOEventBehaviour>();
        state.actionName = actionName;
        animator.OnClipEnd(trigger, seconds, () =>
        {
            // A default AnimatorStateInfo and layer 0 are passed, since no real state is tracked
            // here.
            if (enter) state.OnStateEnter(animator, default(AnimatorStateInfo), 0);
            else state.OnStateExit(animator, default(AnimatorStateInfo), 0);
        });
    }

    private static PercheminManager Perchemin(GameObject canvas, string name)
    {
        var go = FirstScene.Child(canvas, name);
        // The scroll stays inactive while its four symbol images and jinrai mark are added.
        go.SetActive(false);
        var scroll = go.AddComponent<PercheminManager>();
        scroll.percheminAnimator = go.AddComponent<Animator>();
        scroll.rock = ScrollSymbol(go, "Rock");
        scroll.paper = ScrollSymbol(go, "Paper");
        scroll.scissors = ScrollSymbol(go, "Scissors");
        scroll.unknow = ScrollSymbol(go, "Unknow");
        scroll.jinraiMark = FirstScene.Child(go, "JinraiMark");
        go.SetActive(true);
        return scroll;
    }

    private static Image ScrollSymbol(GameObject parent, string name)
    {
        var go = FirstScene.Child(parent, name);
        // The SymbolAnimation drives the Animator on its own object; the symbol starts hidden and
        // its Image is returned.
        go.AddComponent<SymbolAnimation>().animator = go.AddComponent<Animator>();
        go.SetActive(false);
        return go.AddComponent<Image>();
    }

    /// <summary>
    /// Canvas/SymbolPanel: Rock, Paper, Scissors lock a symbol, Jinrai/Rock... a jinrai; the
    /// panel's show clip ends in Displayed.
    /// </summary>
    private static SymbolPanelAnimation SymbolPanel(GameObject canvas)
    {
        var go = FirstScene.Child(canvas, "SymbolPanel");
        go.SetActive(false);
        var panel = go.AddComponent<SymbolPanelAnimation>();
        panel.symbolPanelAnimator = go.AddComponent<Animator>();
        // Displayed is called 0.25 seconds into the Show clip.
        panel.symbolPanelAnimator.OnClipEnd("Show", 0.25f, panel.Displayed);
        panel.jinraiColors = GameManager.instance.rarityColors;
        var jinrais = FirstScene.Child(go, "Jinrai");
        string[] symbols = { "Rock", "Paper", "Scissors" };
        for (int i = 0; i < symbols.Length; i++)
        {
            // The copy gives each lambda its own symbol. Capturing symbols[i] would share the loop
            // variable i, which is 3 once the loop ends, so any click would index past the array.
            string symbol = symbols[i];
            var button = FirstScene.Button(go, symbol, () => panel.LockSymbol(symbol));
            // symbolObjects and jinraiObjects must already hold entries for indexes 0 to 2.
            panel.symbolObjects[i].animator = button.gameObject.AddComponent<Animator>();
            panel.symbolObjects[i].filling = button.gameObject.AddComponent<Image>();
            panel.symbolObjects[i].holder = (RectTransform)button.transform;

            // The jinrai buttons reuse the symbol names, but under the Jinrai child, so their
            // paths differ from the plain symbol buttons.
            var jinrai = FirstScene.Button(jinrais, symbol, () => panel.LockJinrai(symbol));
            panel.jinraiObjects[i].animator = jinrai.gameObject.AddComponent<Animator>();
            panel.jinraiObjects[i].skin = jinrai.gameObject.AddComponent<Image>();
            panel.jinraiObjects[i].border = FirstScene.Child(jinrai.gameObject, "Border").AddComponent<Image>();
            panel.jinraiObjects[i].dokiProgression = FirstScene.Child(jinrai.gameObject, "Doki").AddComponent<Image>();
        }
        go.SetActive(true);
        return panel;
    }

    /// <summary>
    /// Canvas/ReactPanel: Attack and Defend; its timer bar's categories are bad, ok, great and
    /// perfect (fuller is faster), worth the fight settings' react factors.
    /// </summary>
    private static ReactPanelAnimation ReactPanel(GameObject canvas)
    {
        var go = FirstScene.Child(canvas, "ReactPanel");
        go.SetActive(false);
        var panel = go.AddComponent<ReactPanelAnimation>();
        panel.reactPanelAnimator = go.AddComponent<Animator>();
        var timer = FirstScene.Child(go, "Timer");
        panel.reactTimer = timer.AddComponent<MultiFillingColorBar>();
        panel.reactTimer.fillBars = new[] { timer.AddComponent<Image>() };
        // The timer's four caps split the bar into quarters: 0.25, 0.5, 0.75 and 1.
        panel.reactTimer.fillingCap = new[] { 0.25f, 0.5f, 0.75f, 1f };
        float ok = Setting(FightSystemGameSetting.SettingsRef.reactOkMinFactor), max = Setting(FightSystemGameSetting.SettingsRef.reactOkMaxFactor);
        // Great is the midpoint of ok and max; for example, ok 1.2 and max 2 give categories {nok,
        // 1.2, 1.6, 2}.
        panel.reactTimer.categoryValues = new[] { Setting(FightSystemGameSetting.SettingsRef.reactNokFactor), ok, (ok + max) / 2f, max };
        // React(0) is attack and React(1) is defend.
        FirstScene.Button(go, "Attack", () => panel.React(0));
        FirstScene.Button(go, "Defend", () => panel.React(1));
        go.SetActive(true);
        return panel;
    }

    private static float Setting(FightSystemGameSetting.SettingsRef setting)
    {
        // The setting is found by its enum name through ToString. The stored value must be a boxed
        // float, because unboxing a double or int with this cast throws.
        return (float)GameManager.instance.gameSettings.GetSettingFromType("FightSystemGameSetting").GetSettingValue(setting.ToString());
    }

    /// <summary>
    /// Canvas/LeftLB (the player's) or RightLB: life, doki, name, avatar and the state icons.
    /// </summary>
    private static void LifeBar(GameObject canvas, string tag)
    {
        var go = FirstScene.Child(canvas, tag);
        go.SetActive(false);
        // The object is tagged with its own name, LeftLB or RightLB.
        go.tag = tag;
        var bar = go.AddComponent<LifeBarAnimator>();
        go.AddComponent<Animator>();
        bar.handicapSkins = Resources.Load<HandicapSkins>("Fight/HandicapSkins");
        bar.lifeBarImage = FirstScene.Child(go, "Life").AddComponent<Image>();
        bar.damageBarImage = FirstScene.Child(go, "Damage").AddComponent<Image>();
        bar.avatarImageComponent = FirstScene.Child(go, "Avatar").AddComponent<Image>();
        bar.playerNameText = FirstScene.Child(go, "PlayerName").AddComponent<Text>();
        bar.spiritNameText = FirstScene.Child(go, "SpiritName").AddComponent<Text>();
        bar.lifePointsText = FirstScene.Child(go, "LifePoints").AddComponent<Text>();
        bar.barAnimationSpeed = 1f;
        // A life above one slice (a boss's) shows a slice icon for each more.
        var slice = FirstScene.Child(FirstScene.Child(go, "Slices"), "Slice");
        // The slice template stays hidden and serves as the life bar's slice prefab.
        slice.SetActive(false);
        bar.lifeBarSlidePrefab = slice.AddComponent<LifeBarSlice>();
        // LifeBarSlice's private toggle field is set by reflection; if the field is renamed,
        // GetField returns null and SetValue throws.
        typeof(LifeBarSlice).GetField("toggle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(bar.lifeBarSlidePrefab, slice.AddComponent<Image>());
        var doki = FirstScene.Child(go, "Doki");
        bar.dokiBar = doki.AddComponent<DynamicHorizontalDokiBar>();
        bar.dokiBar.fillImage = doki.AddComponent<Image>();
        // The doki bar gets two slots, Slot0 and Slot1.
        bar.dokiBar.slots = new[] { FirstScene.Child(doki, "Slot0"), FirstScene.Child(doki, "Slot1") };
        var states = FirstScene.Child(go, "States");
        // Three state slots, State0 to State2, each start hidden and have a Duration image.
        bar.states = new PlayerStateInfo[3];
        for (int i = 0; i < bar.states.Length; i++)
        {
            var state = FirstScene.Child(states, "State" + i);
            state.SetActive(false);
            bar.states[i] = state.AddComponent<PlayerStateInfo>();
            bar.states[i].image = state.AddComponent<Image>();
            bar.states[i].durationImg = FirstScene.Child(state, "Duration").AddComponent<Image>();
        }
        go.SetActive(true);
    }

    /// <summary>
    /// Canvas/Glyph: a 6 by 4 grid of which four stars are traced; each star (Star_0..., the view
    /// Fight/Star) takes the player's touch as a pointer down and enter.
    /// </summary>
    private static void Glyph(GameObject canvas, GameObject templates)
    {
        var go = FirstScene.Child(canvas, "Glyph");
        go.SetActive(false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(600, 400);
        go.AddComponent<GridLayoutGroup>();
        var glyph = go.AddComponent<Glyph>();
        glyph.timerAnimator = go.AddComponent<Animator>();
        // Four stars are placed on the 6 by 4 grid (24 cells), at least 1 cell apart.
        glyph.nbStar = 4;
        glyph.gridNbX = 6;
        glyph.gridNbY = 4;
        glyph.twoStarsMinSpace = 1;
        glyph.hidingStarProximity = 0.5f;
        string[] refs = { "Left", "Right", "Up", "Down" };
        var trailRefs = new GameObject[refs.Length];
        for (int i = 0; i < refs.Length; i++)
        {
            trailRefs[i] = FirstScene.Child(go, refs[i]);
            // Each trail reference is tagged "Reference".
            trailRefs[i].tag = "Reference";
        }
        // Left and right sit at x = -3 and 3, and up and down at y = 2 and -2, set as world
        // positions.
        trailRefs[0].transform.position = new Vector3(-3, 0, 0);
        trailRefs[1].transform.position = new Vector3(3, 0, 0);
        trailRefs[2].transform.position = new Vector3(0, 2, 0);
        trailRefs[3].transform.position = new Vector3(0, -2, 0);
        glyph.leftTrailRef = trailRefs[0];
        glyph.rightTrailRef = trailRefs[1];
        glyph.upTrailRef = trailRefs[2];
        glyph.downTrailRef = trailRefs[3];

        glyph.starPrefab = Resources.Load<GameObject>("Fight/Star");
        // The trail template is built under the inactive Templates root and carries a
        // CometeAnimator.
        glyph.trailPrefab = FirstScene.Child(templates, "Trail");
        glyph.trailPrefab.AddComponent<CometeAnimator>();
        go.SetActive(true);
    }
}
