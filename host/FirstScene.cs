/*
 * Assembles the first scene's objects in code. Build hooks the scenes, then Managers makes the
 * shared managers and, through Sound, the sound manager. Build then puts the launcher's three
 * pop-ups on the returned canvas, with their forms, buttons and progress bar. Objects whose
 * components need references to each other are built inactive and switched on only once every
 * field is set, so their Awake and OnEnable run against a filled object. Child parents each new
 * object under another and is used by every other builder. Button and Field attach listeners that
 * forward to the launcher or to a form.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects that the first scene holds, wired the way the scene wires them.
/// </summary>
public static class FirstScene
{
    /// <summary>
    /// The managers that every first scene holds, and the canvas of its pop-ups.
    /// </summary>
    public static GameObject Managers(string serverUrl)
    {
        // Only this canvas is returned, and Build parents the launcher's pop-ups and progress bar
        // under it.
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        new GameObject("GameManager").AddComponent<GameManager>();
        // The server address given to Build reaches RestIO here and nowhere else in this file.
        new GameObject("RestIO").AddComponent<RestIO>().serverUrl = serverUrl;
        new GameObject("PopUpManager").AddComponent<PopUpManager>();
        // GoogleAchievements goes on the same object as GplayManager, reached through the added
        // component's gameObject.
        new GameObject("GplayManager").AddComponent<GplayManager>().gameObject.AddComponent<GoogleAchievements>();
        // The canvas of the network's warnings, kept across loads.
        var warnings = new GameObject("WebServiceCanvas") { tag = "WebServiceCanvas" };
        warnings.AddComponent<Canvas>();
        // DontDestroyOnLoad keeps this canvas when another scene loads; the first canvas is not
        // kept.
        UnityEngine.Object.DontDestroyOnLoad(warnings);
        // The sound manager is made as a side effect here, and its return value is not used.
        Sound();
        return canvas;
    }

    /// <summary>
    /// The sound manager, kept across loads: an audio source per group, the mixer and volume curve,
    /// a clip for each music and sound, and the music transition whose clip end switches the music.
    /// </summary>
    public static SoundManager Sound()
    {
        var root = new GameObject("SoundManager");
        // The object stays inactive while it is built, so SoundManager's Awake and OnEnable wait
        // until the sources, mixer, curve and clip lists below are set and the final
        // SetActive(true) runs.
        root.SetActive(false);
        var sound = root.AddComponent<SoundManager>();
        // Five sources, one per index 0 to 4. Each child is named after the AudioGroup value cast
        // from its index; if the enum has no value for an index, ToString yields the number
        // itself.
        sound.audioGroups = new AudioSource[5];
        for (int i = 0; i < sound.audioGroups.Length; i++)
        {
            sound.audioGroups[i] = Child(root, ((SoundManager.AudioGroup)i).ToString()).AddComponent<AudioSource>();
        }
        sound.anim = root.AddComponent<Animator>();
        sound.anim.OnClipEnd("TransitionMusic", 1f, sound.SwitchMusicAtTransition);
        sound.mixer = new UnityEngine.Audio.AudioMixer { name = "Mixer" };
        sound.dbCurve = ScriptableObject.CreateInstance<FloatCurve>();
        // A straight curve from (0,0) to (1,1), so evaluating it at 0.5 returns 0.5.
        sound.dbCurve.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        // Each list holds one Sound per value of its track enum, except None, with its clip loaded
        // from Sounds/<folder>/<value name>.
        sound.musics = Clips<SoundManager.MusicSound, SoundMusic>("Music", (s, t) => s.track = t);
        sound.uiFX = Clips<SoundManager.UISounds, SoundUI>("UI", (s, t) => s.track = t);
        sound.fX = Clips<SoundManager.FXSound, SoundFX>("FX", (s, t) => s.track = t);
        sound.jinrai = Clips<SoundManager.JinraiSound, SoundJinrai>("Jinrai", (s, t) => s.track = t);
        root.SetActive(true);
        return sound;
    }

    /// <summary>
    /// Makes one TSound per value returned by Enum.GetValues, in ascending order of the underlying
    /// values. For an enum {None, Menu, Battle} in folder Music, the list gets two sounds, with
    /// clips from Sounds/Music/Menu and Sounds/Music/Battle. Resources.Load returns null when no
    /// asset is at the path, which leaves that clip null.
    /// </summary>
    private static System.Collections.Generic.List<TSound> Clips<TTrack, TSound>(string folder, Action<TSound, TTrack> setTrack) where TTrack : struct, Enum where TSound : Sound, new()
    {
        var list = new System.Collections.Generic.List<TSound>();
        foreach (TTrack track in Enum.GetValues(typeof(TTrack)))
        {
            // Only the exact, case-sensitive name None is skipped.
            if (track.ToString() == "None") continue;
            var sound = new TSound { clip = Resources.Load<AudioClip>("Sounds/" + folder + "/" + track) };
            setTrack(sound, track);
            list.Add(sound);
        }
        return list;
    }

    /// <summary>
    /// Scenes.Hook runs first and the managers next, so GameManager, RestIO and the sound manager
    /// exist before the launcher is activated at the end.
    /// </summary>
    public static GameLauncher Build(string serverUrl)
    {
        Scenes.Hook();
        var canvas = Managers(serverUrl);

        var root = new GameObject("GameLauncher");
        // The launcher stays inactive until every pop-up, form and button is assigned, so
        // GameLauncher's Awake and OnEnable see filled fields.
        root.SetActive(false);
        var launcher = root.AddComponent<GameLauncher>();
        // Each pop-up is an Animator on its own child of the canvas.
        launcher.newOrRestorePopUp = Child(canvas, "NewOrRestore").AddComponent<Animator>();
        launcher.restorePopUp = Child(canvas, "Restore").AddComponent<Animator>();
        launcher.newUserPopUp = Child(canvas, "NewUser").AddComponent<Animator>();
        launcher.gcm = root.AddComponent<GCMRegister>();

        var restoreForm = Child(launcher.restorePopUp.gameObject, "Form");
        // Each form stays inactive while its fields are set. It is switched on only after all of
        // Build's wiring, just before the launcher itself.
        restoreForm.SetActive(false);
        launcher.restoreProfil = restoreForm.AddComponent<RestoreProfil>();
        // Fill adds the password, error text and OK button; OK calls launcher.Login(true).
        Fill(launcher.restoreProfil, restoreForm, launcher.Login);
        // Edits in every field call CheckInfo on its form.
        launcher.restoreProfil.email = Field(restoreForm, "Email", launcher.restoreProfil);

        var createForm = Child(launcher.newUserPopUp.gameObject, "Form");
        createForm.SetActive(false);
        launcher.createProfil = createForm.AddComponent<CreateProfil>();
        // CreateProfil is passed where a RestoreProfil is expected, so it derives from it. The
        // bool from OK is dropped and CreateAccount is called.
        Fill(launcher.createProfil, createForm, fromUI => launcher.CreateAccount());
        launcher.createProfil.userName = Field(createForm, "UserName", launcher.createProfil);
        // The create form has a user name, the password from Fill and a repeated password, but no
        // email field.
        launcher.createProfil.rePassword = Field(createForm, "RePassword", launcher.createProfil);

        launcher.progressBar = ProgressBar(canvas);

        // The first pop-up's two buttons open the other two pop-ups, each with the argument Show.
        Button(launcher.newOrRestorePopUp.gameObject, "New", () => launcher.OpenNewUser("Show"));
        Button(launcher.newOrRestorePopUp.gameObject, "Restore", () => launcher.OpenRestoreUser("Show"));

        restoreForm.SetActive(true);
        createForm.SetActive(true);
        root.SetActive(true);
        return launcher;
    }

    /// <summary>
    /// A bar made of two images and a value text under a child of the canvas, with time set to 0.5.
    /// </summary>
    public static ProgressBar ProgressBar(GameObject canvas)
    {
        var bar = Child(canvas, "ProgressBar");
        var progressBar = bar.AddComponent<ProgressBar>();
        progressBar.mainBar = Child(bar, "Main").AddComponent<Image>();
        progressBar.deltaBar = Child(bar, "Delta").AddComponent<Image>();
        progressBar.value = Child(bar, "Value").AddComponent<Text>();
        progressBar.time = 0.5f;
        return progressBar;
    }

    /// <summary>
    /// Adds the parts that both forms share: a CanvasGroup on the form object, the password field,
    /// the error text and OK. OK always passes true to ok.
    /// </summary>
    private static void Fill(RestoreProfil form, GameObject obj, Action<bool> ok)
    {
        obj.AddComponent<CanvasGroup>();
        form.password = Field(obj, "Password", form);
        form.errorMsg = Child(obj, "Error").AddComponent<Text>();
        form.okBtn = Button(obj, "OK", () => ok(true));
    }

    private static InputField Field(GameObject parent, string name, RestoreProfil form)
    {
        var field = Child(parent, name).AddComponent<InputField>();
        // The new text is ignored, and CheckInfo is called on every change.
        field.onValueChanged.AddListener(text => form.CheckInfo());
        return field;
    }

    public static Button Button(GameObject parent, string name, Action onClick)
    {
        var button = Child(parent, name).AddComponent<Button>();
        // The Action is wrapped in a lambda because onClick takes a UnityAction.
        button.onClick.AddListener(() => onClick());
        return button;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // With worldPositionStays false, the child keeps its local position, rotation and scale,
        // instead of being adjusted to keep its world placement under the new parent.
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
