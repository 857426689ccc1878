using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The friends screen: a row per entry of the player's friends, kept in step with the list, the
/// search by game id, the chat windows and the duel cooldown shared by every row.
/// </summary>
public class FriendManager : MonoBehaviour
{
    public enum FriendTab
    {
        Facebook,
        GameFriend,
        Searched
    }

    /// <summary>
    /// Online, then offline.
    /// </summary>
    public Sprite[] states;
    public ChatManager chatManager;
    public FriendItemList itemPref;
    public Transform friendsZone;
    public Transform searchedZone;
    public InputField searchField;

    /// <summary>
    /// Seconds between two duel invitations, and the seconds left before the next one.
    /// </summary>
    public float delayDuel = 30f;
    public float duelTimer;

    private List<FriendItemList> _items = new List<FriendItemList>();

    void Start()
    {
        GameManager.instance.friends.friendsChanged += Display;
        GameManager.instance.friends.OnChangeState += OnChangeState;
        // The rows are made from the friends as the server has them now.
        GameManager.instance.friends.UpdateSO(new object[] { false }, (obj, error, userState) => Display(), null, false);
    }

    void Update()
    {
        duelTimer = Mathf.Max(0f, duelTimer - Time.deltaTime);
    }

    /// <summary>
    /// A row per friend: a new friend gets one, a friend no longer listed loses his; the other
    /// rows keep theirs (each row follows its own friend).
    /// </summary>
    private void Display()
    {
        List<FriendsS> list = GameManager.instance.friends.list;
        foreach (FriendItemList item in _items.FindAll(i => !list.Contains(i.friend)))
        {
            _items.Remove(item);
            Destroy(item.gameObject);
        }
        foreach (FriendsS friend in list.FindAll(f => !_items.Exists(i => i.friend == f)))
        {
            FriendItemList item = NewItem(friend, friendsZone);
            _items.Add(item);
            item.Init(friend, this, FriendTab.GameFriend);
        }
        if (duelTimer > 0)
        {
            SetInteractableDuelBtn(false);
        }
    }

    private FriendItemList NewItem(FriendsS friend, Transform zone)
    {
        FriendItemList item = Instantiate(itemPref, zone);
        item.name = friend.name;
        return item;
    }

    private void OnChangeState(int id, bool isConnected)
    {
        FriendItemList item = _items.Find(i => i.friend.id == id);
        if (item != null)
        {
            item.SetState(isConnected);
        }
    }

    /// <summary>
    /// Looks the typed game id up; the player found gets a row of the search tab.
    /// </summary>
    public void Search()
    {
        foreach (Transform row in searchedZone)
        {
            Destroy(row.gameObject);
        }
        GameManager.instance.friends.Search(new ProfilS { gameId = searchField.text }, SearchCallback, null);
    }

    private void SearchCallback(object obj, Exception error, object userState)
    {
        if (error == null && obj is FriendsS)
        {
            NewItem((FriendsS)obj, searchedZone).Init((FriendsS)obj, this, FriendTab.Searched);
        }
    }

    public void SetInteractableDuelBtn(bool active)
    {
        foreach (FriendItemList item in _items)
        {
            if (item.friend.friendAcceptedId != 0)
            {
                item.AcceptedButtons[item.AcceptedButtons.Length - 1].GetComponent<InteractableButtonManager>().SetInteractable(active && item.friend.isConnected);
            }
        }
    }

    /// <summary>
    /// An invitation was sent: every row runs the cooldown.
    /// </summary>
    public void OnItemDuelClick()
    {
        duelTimer = delayDuel;
        foreach (FriendItemList item in _items)
        {
            item.LaunchTimer(delayDuel);
        }
    }

    public void Delete(FriendItemList item)
    {
        GameManager.instance.friends.RemoveFriend(item.friend, null);
    }

    void OnDestroy()
    {
        GameManager.instance.friends.friendsChanged -= Display;
        GameManager.instance.friends.OnChangeState -= OnChangeState;
    }
}
