/*
 * Builds the main menu screen and the objects around it. MainMenu makes the MainMenuHolder with
 * its islands and a hidden mailbox that the Mail button opens. MainMenuObjects adds the header,
 * resources, portals, badges' manager, toast, MainMenuMgr and gestures. It depends on order: it
 * collects the badges already under the canvas, finds the MainMenuHolder in navigator.menus and
 * finds MainMenu/Mailbox by path, so the menus must be built before it. Display is also used by
 * the Friends scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class MainMenuScene
{
    /// <summary>
    /// The main menu: its islands, the mail button with its badge, and the mailbox.
    /// </summary>
    private static MenuHolder MainMenu(GameObject canvas)
    {
        var screen = FirstScene.Child(canvas, "MainMenu");
        var holder = screen.AddComponent<MainMenuHolder>();
        holder.menuName = MenuHolder.Menus.MainMenu;
        holder.holderObject = screen;

        var islands = FirstScene.Child(screen, "Islands");
        holder.islandsMovement = islands.AddComponent<MainMenuIslandsMovement>();
        // Three islands, named Island0 to Island2.
        holder.islandsMovement.islands = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            holder.islandsMovement.islands[i] = FirstScene.Child(islands, "Island" + i).transform;
        }

        var mailbox = FirstScene.Child(screen, "Mailbox");
        // The mailbox starts hidden; the Mail button shows it and its own Close hides it again.
        mailbox.SetActive(false);
        // The badge goes on the Mail button and answers to the Mail notification type.
        Badge(FirstScene.Button(screen, "Mail", () => mailbox.SetActive(true)).gameObject, MainMenuNotificationManager.NotificationType.Mail);
        return holder;
    }

    /// <summary>
    /// The objects of the main menu around its screens: the header with the Profile and Back
    /// buttons, the resources, the portals, the badges' manager, the news, the friends' toast, the
    /// menu's manager and the gestures.
    /// </summary>
    private static void MainMenuObjects(GameObject canvas, MenusNavigator navigator)
    {
        var header = FirstScene.Child(canvas, "Header");
        // The header is built inactive and switched on after PlayerInfoBarMgr's fields are set.
        header.SetActive(false);
        var info = header.AddComponent<PlayerInfoBarMgr>();
        // GameManager.instance must already exist, since the header reads the profile, spirits and
        // avatars from it.
        info.playerProfil = GameManager.instance.playerProfil;
        info.userSpirits = GameManager.instance.userSpirits;
        info.avatars = GameManager.instance.avatars;
        info.playerLevelTxt = FirstScene.Child(header, "Level").AddComponent<Text>();
        info.playerName = FirstScene.Child(header, "Name").AddComponent<Text>();
        info.fillXpBar = FirstScene.Child(header, "XpBar").AddComponent<Image>();
        info.percentFillingXpBar = FirstScene.Child(header, "XpPercent").AddComponent<Text>();
        var avatar = FirstScene.Button(header, "Avatar", info.OnAvatarClick);
        info.playerAvatar = FirstScene.Child(avatar.gameObject, "Picture").AddComponent<Image>();
        Sounding(FirstScene.Button(header, "Profile", () => navigator.ChangeState("UserProfile")));
        // Both header buttons also play the click sound, and Back also gets PhysicBackMenu on its
        // object.
        var back = Sounding(FirstScene.Button(header, "Back", navigator.ChangeToPreviousState));
        back.gameObject.AddComponent<PhysicBackMenu>();
        header.SetActive(true);

        // The resources object comes from the navigator, and medals shows battle points. The
        // energy display is created but not kept by RessourcesMgr.
        var ressources = navigator.ressources.gameObject.AddComponent<RessourcesMgr>();
        ressources.medals = Display(navigator.ressources.gameObject, RessourcesDisplay.RessourceType.BattlePoint);
        ressources.gems = Display(navigator.ressources.gameObject, RessourcesDisplay.RessourceType.Gems);
        Display(navigator.ressources.gameObject, RessourcesDisplay.RessourceType.Energy);

        var bar = FirstScene.Child(canvas, "PortalBar");
        var portals = bar.AddComponent<PortalBarManager>();
        FirstScene.Button(bar, "Arena", portals.PortalToFightSystem);
        Badge(FirstScene.Button(bar, "Equipment", portals.PortalToEquipment).gameObject, MainMenuNotificationManager.NotificationType.ForgeReady);
        FirstScene.Button(bar, "Spirits", portals.PortalToSpirit);
        FirstScene.Button(bar, "Shop", portals.PortalToShop);
        Badge(FirstScene.Button(bar, "Friends", portals.PortalToFriends).gameObject, MainMenuNotificationManager.NotificationType.FriendRequest);

        var notifications = new GameObject("MainMenuNotificationManager").AddComponent<MainMenuNotificationManager>();
        // Collects every MainMenuSimpleNotifiable under the canvas, inactive ones included, so
        // badges made after this call are left out. Each badge becomes a Notifiable that holds the
        // badge's object.
        notifications.notifiables = Array.ConvertAll(canvas.GetComponentsInChildren<MainMenuSimpleNotifiable>(true),
            badge => new MainMenuNotificationManager.Notifiable { notifObject = badge.gameObject });
        ((MainMenuHolder)Array.Find(navigator.menus, m => m is MainMenuHolder)).notificationManager = notifications;

        var toast = FirstScene.Child(canvas, "Notification");
        toast.SetActive(false);
        var notification = toast.AddComponent<NotificationManager>();
        notification.img = toast.AddComponent<Image>();
        notification.message = FirstScene.Child(toast, "Message").AddComponent<Text>();
        notification.subNotif = FirstScene.Child(toast, "SubNotif").AddComponent<Text>();
        notification.anim = toast.AddComponent<Animator>();
        toast.AddComponent<Button>().onClick.AddListener(notification.OnClick);
        toast.SetActive(true);

        var root = new GameObject("MainMenuMgr");
        // MainMenuMgr stays inactive until its mailbox and news are assigned. The mailbox is found
        // by path, so MainMenu must have run on this canvas first.
        root.SetActive(false);
        var mgr = root.AddComponent<MainMenuMgr>();
        mgr.mailbox = canvas.transform.Find("MainMenu/Mailbox").gameObject;
        mgr.whatsNewsDisplayer = WhatsNews(canvas);
        root.SetActive(true);

        new GameObject("FingerGestures").AddComponent<FingerGestures>();
    }

    /// <summary>
    /// The news panel, off until MainMenuMgr lets it show: slides that fade into one another with a
    /// dot each, the text and time left of the one shown, "don't show again today" and Close; the
    /// hide clip's end tells that the news closed.
    /// </summary>
    private static WhatsNewsDisplayer WhatsNews(GameObject canvas)
    {
        var panel = FirstScene.Child(canvas, "WhatsNews");
        panel.SetActive(false);
        var news = panel.AddComponent<WhatsNewsDisplayer>();
        var fader = FirstScene.Child(panel, "Fader");
        news.imageFader = fader.AddComponent<ImageFader>();
        // getChildOnStart is turned off and the slide container is set explicitly. Slides advance
        // on a 5-second tick.
        news.imageFader.getChildOnStart = false;
        news.imageFader.tickTime = 5f;
        var slides = FirstScene.Child(fader, "Slides");
        news.imageFader.content = (RectTransform)slides.transform;
        var slide = FirstScene.Child(slides, "Slide");
        // The Slide child and its Image serve as the prefab for the slides.
        news.imageFaderPrefab = slide.AddComponent<ImageFaderChild>();
        news.imageFaderPrefab.fadedImage = slide.AddComponent<Image>();
        var dot = FirstScene.Child(FirstScene.Child(fader, "Dots"), "Dot");
        news.imageFader.indexDisplayerItem = dot.AddComponent<ImageFaderIndexDisplayer>();
        news.imageFader.indexDisplayerItem.toogle = FirstScene.Child(dot, "On");
        news.swipeDetector = panel.AddComponent<SwipeDetector>();
        news.whatsNewsAnimator = panel.AddComponent<Animator>();
        // When the Hide clip ends, the panel is hidden first and NewsClosed is called after.
        news.whatsNewsAnimator.OnClipEnd("Hide", 0.5f, () => { panel.SetActive(false); news.NewsClosed(); });
        news.description = FirstScene.Child(panel, "Description").AddComponent<Text>();
        news.timeLeft = FirstScene.Child(FirstScene.Child(panel, "TimeLeft"), "Text").AddComponent<Text>();
        news.dontShowToggle = FirstScene.Child(panel, "DontShow").AddComponent<Toggle>();
        FirstScene.Button(panel, "Close", news.Close);
        return news;
    }

    /// <summary>
    /// Each display is named after its type, so a header holds one display per type. The display is
    /// built inactive and switched on once its type and text are set.
    /// </summary>
    internal static RessourcesDisplay Display(GameObject header, RessourcesDisplay.RessourceType type)
    {
        var obj = FirstScene.Child(header, type.ToString());
        obj.SetActive(false);
        var display = obj.AddComponent<RessourcesDisplay>();
        display.type = type;
        display.valueText = obj.AddComponent<Text>();
        obj.SetActive(true);
        return display;
    }

    /// <summary>
    /// A badge on a button: an image that its notifiable shows for its kind of news.
    /// </summary>
    private static void Badge(GameObject button, MainMenuNotificationManager.NotificationType type)
    {
        var badge = FirstScene.Child(button, "Badge");
        var notifiable = badge.AddComponent<MainMenuSimpleNotifiable>();
        notifiable.notifObject = badge.AddComponent<Image>();
        // The badge image starts disabled.
        notifiable.notifObject.enabled = false;
        notifiable.type = type;
    }

    /// <summary>
    /// A button that also plays the UI click sound, as the scene's buttons do.
    /// </summary>
    private static Button Sounding(Button button)
    {
        var sound = button.gameObject.AddComponent<SoundComponent>();
        // Plays sound index 0 on each click, after the listener that FirstScene.Button added
        // earlier.
        button.onClick.AddListener(() => sound.PlaySound(0));
        return button;
    }
}
