/*
 * Builds the Friends scene in code on a fresh canvas, using FirstScene.Child and Button and
 * MainMenuScene.Display. It makes a resources header, a notification toast, the friend list with
 * its search and chats, and a button back to the main menu. The toast and the friend manager are
 * made inactive and switched on once their fields are set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Friends": the pop-ups' canvas, the header's gems and battle points, the duel notice, the
/// friends screen (its rows, search and chat windows) and the way back to the main menu.
/// </summary>
public static class FriendsScene
{
    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        new GameObject("PopUpManager").AddComponent<PopUpManager>();

        var header = FirstScene.Child(canvas, "Ressources");
        var ressources = header.AddComponent<RessourcesMgr>();
        ressources.gems = MainMenuScene.Display(header, RessourcesDisplay.RessourceType.Gems);
        ressources.medals = MainMenuScene.Display(header, RessourcesDisplay.RessourceType.BattlePoint);

        var notice = FirstScene.Child(canvas, "Notification");
        notice.SetActive(false);
        var notification = notice.AddComponent<NotificationManager>();
        notification.anim = notice.AddComponent<Animator>();
        notification.img = notice.AddComponent<Image>();
        notification.message = FirstScene.Child(notice, "Message").AddComponent<Text>();
        notification.subNotif = FirstScene.Child(notice, "From").AddComponent<Text>();
        // A tap anywhere on the toast calls NotificationManager.OnClick.
        notice.AddComponent<Button>().onClick.AddListener(notification.OnClick);
        notice.SetActive(true);

        var root = FirstScene.Child(canvas, "Friends");
        root.SetActive(false);
        var manager = root.AddComponent<FriendManager>();
        // Index 0 is the online sprite and index 1 the offline one.
        manager.states = new[] { Resources.Load<Sprite>("Friends/Online"), Resources.Load<Sprite>("Friends/Offline") };
        // GetComponent takes the FriendItemList from the loaded asset, which serves as the row
        // template.
        manager.itemPref = Resources.Load<GameObject>("Friends/FriendItem").GetComponent<FriendItemList>();
        manager.friendsZone = FirstScene.Child(root, "List").transform;
        manager.searchedZone = FirstScene.Child(root, "Searched").transform;
        manager.searchField = FirstScene.Child(root, "Search").AddComponent<InputField>();
        FirstScene.Button(root, "SearchButton", manager.Search);
        manager.chatManager = FirstScene.Child(root, "Chats").AddComponent<ChatManager>();
        manager.chatManager.chatPref = Resources.Load<GameObject>("Friends/Chat");
        root.SetActive(true);

        var bar = FirstScene.Child(canvas, "PortalBar");
        // The PortalBarManager is added while the button's argument is evaluated, so the click is
        // bound to that new component's method.
        FirstScene.Button(bar, "MainMenu", bar.AddComponent<PortalBarManager>().PortalToMainMenu);
    }
}
