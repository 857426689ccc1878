/*
 * Keeps the player's friend list in step with the server and drives the friend workflow. Requests,
 * acceptances, removals and refreshes go through RestIO with this class's own callback registered
 * beside the caller's; those callbacks patch list and notify listeners through OnEventSo,
 * friendsChanged or OnChangeState. Successful requests and acceptances also tell the other player
 * live with a HubClient message made of the message type, a bar, then this user's id. Entries with
 * a non-null fbUser count as Facebook friends: they survive server refreshes and are left out of
 * the MAXFRIENDS count.
 */
using System;
using System.Collections.Generic;

public class Friends : MultiItemSO
{
    /// <summary>
    /// Cap on game friends, checked only by AcceptRequest against GetGameFriendCount.
    /// </summary>
    public const int MAXFRIENDS = 50;

    public delegate void UpdateSoHandler();
    public event UpdateSoHandler OnEventSo;
    /// <summary>
    /// Called by SetState with the friend id and the new connection flag.
    /// </summary>
    public Action<int,bool> OnChangeState;

    public List<FriendsS> list = new List<FriendsS>();

    public event Action friendsChanged;

    public void RaiseEvent()
    {
        if (OnEventSo != null)
        {
            OnEventSo();
        }
    }

    /// <summary>
    /// Posts the user id and friendId; friendId also travels as userState.
    /// </summary>
    public void RequestFriend(int friendId, Action<object, Exception, object> callback)
    {		
		RestIO.instance.Request<FriendsS>
				(
						"Friends",
						"Add", 
						new int[] 
                        { 
                            GameManager.instance.playerProfil.user.userId,friendId
                        },
						new Action<object, Exception, object>[]{ this.RequestCallback, callback},
						friendId,
						true, true, RestIO.RESTMethod.POST
			    );

    }

    /// <summary>
    /// On success the reply's signalId addresses the live REQUEST message. An ExistException shows
    /// the Friends information popup instead; other errors do nothing here.
    /// </summary>
    private void RequestCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            if (obj != null && obj is FriendsS)
            {
                HubClient.instance.SendToClient(((FriendsS)obj).signalId, HubClient.MessageType.REQUEST.ToString() + "|" + GameManager.instance.playerProfil.user.userId);
            }
        }
        else
        {
            if (error is ExistException)
            {
                PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, "ManyFriendsMessageRequest".GetTranslationStatic("Friends"), "ManyFriendsTitle".GetTranslationStatic("Friends"), string.Empty, null, null, true);
            }
        }
    }

    /// <summary>
    /// Refuses with a popup once MAXFRIENDS game friends exist. The loader only shows in the Main
    /// Menu scene, and here the caller's callback is listed before AcceptCallback.
    /// </summary>
    public void AcceptRequest(int friendId, Action<object, Exception, object> callback)
    {
        if (GetGameFriendCount() < MAXFRIENDS)
        {
            var displayLoader = true;
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Main Menu")
            {
                displayLoader = false;
            }
            RestIO.instance.Request<FriendsS[]>
                    (
                            "Friends",
                            "Accept",
                            new int[]
                            {
                            GameManager.instance.playerProfil.user.userId,friendId
                            },
                            new Action<object, Exception, object>[] { callback, this.AcceptCallback },
                            friendId,
                            displayLoader,false, RestIO.RESTMethod.POST
                    );
        }
        else
        {
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, "ManyFriendsMessageResponse".GetTranslationStatic("Friends"), "ManyFriendsTitle".GetTranslationStatic("Friends"), string.Empty, null, null, true);
        }
    }

    /// <summary>
    /// Counts only entries without fbUser, so Facebook friends do not use up the cap.
    /// </summary>
    public int GetGameFriendCount()
    {
        return list.FindAll(f => f.fbUser == null).Count;
    }

    /// <summary>
    /// userState is the friendId passed to AcceptRequest. The ACCEPT message and the
    /// InvitationAccepted email are sent only if that friend is already in list; otherwise nothing
    /// happens locally.
    /// </summary>
    private void AcceptCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            FriendsS friend = list.Find(f => f.id == (int)userState);
            if (friend != null)
            {
                HubClient.instance.SendToClient(friend.signalId, HubClient.MessageType.ACCEPT.ToString() + "|" + GameManager.instance.playerProfil.user.userId);
                // The email goes out with no callback or userState and with the loader on; subject
                // and message are the user's name followed by a fixed tag string.
                GameManager.instance.inGameMessages.Send(new EmailsS()
                {
                    destinationId = (int)userState,
                    senderId = GameManager.instance.playerProfil.user.userId,
                    type = (int)EmailsS.MessageType.InvitationAccepted,
                    subject = GameManager.instance.playerProfil.user.userName + ",##Friends:FriendAcceptTitle##",
                    message = GameManager.instance.playerProfil.user.userName + ",##Friends:FriendAcceptTitle##"
                },
                      null,
                      null,
                      true);
                if (friendsChanged != null)
                {
                    this.friendsChanged();
                }
            }
        }
    }

    /// <summary>
    /// The friend object itself is passed as userState, so RemoveCallback can remove that same
    /// entry.
    /// </summary>
    public void RemoveFriend(FriendsS friend, Action<object, Exception, object> callback)
    {
        RestIO.instance.Request<FriendsS[]>
                    (
                        "Friends",
                        "Delete",
                        new int[]
                        {
                            GameManager.instance.playerProfil.user.userId,friend.id
                        },
                        new Action<object, Exception, object>[] { this.RemoveCallback, callback },
                        friend,
                        true, false, RestIO.RESTMethod.POST
                    );
    }

    /// <summary>
    /// Removes the entry only after the server confirms, then raises both OnEventSo and
    /// friendsChanged.
    /// </summary>
    private void RemoveCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
			list.Remove ((FriendsS)userState);
                RaiseEvent();
                if (friendsChanged != null)
                {
                    this.friendsChanged();
                }
            }
    }

    /// <summary>
    /// Asks for one profile by gameId only; RefreshOneCallback merges the reply.
    /// </summary>
    public void RefreshOne(FriendsS friend, Action<object, Exception, object> callback, object userState, bool displayLoader)
    {
        RestIO.instance.Request<FriendsS>
            (
                        "profil",
                        "GetProfils",
                        new ProfilS
                        {
                            gameId = friend.gameId
                        },
                        new Action<object, Exception, object>[] { this.RefreshOneCallback, callback },
                        userState,
                        displayLoader,
                        true, RestIO.RESTMethod.POST
            );
    }

    /// <summary>
    /// Copies only avatar, accepted ids, connection state and signalId onto the entry with the same
    /// id; listeners are notified even when no entry matched.
    /// </summary>
    private void RefreshOneCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            if (obj != null && obj is FriendsS)
            {
                FriendsS newFriend = (FriendsS)obj;
                FriendsS oldFriend = list.Find(f => f.id == newFriend.id);
                if (oldFriend != null)
                {
                    oldFriend.avatarId = newFriend.avatarId;
                    oldFriend.userAcceptedId = newFriend.userAcceptedId;
                    oldFriend.friendAcceptedId = newFriend.friendAcceptedId;
                    oldFriend.isConnected = newFriend.isConnected;
                    oldFriend.signalId = newFriend.signalId;
                }
                if (friendsChanged != null)
                {
                    this.friendsChanged();
                }
                RaiseEvent();
            }
        }
    }

    /// <summary>
    /// Both branches call Friends/Get for the current user; with a non-empty param the caller's
    /// displayLoader is used, otherwise the loader is forced on. The param contents are never read.
    /// </summary>
    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
		if(param != null && param.Length > 0)
		{
			RestIO.instance.Request<FriendsS[]> 
					(
		                                "Friends",
									    "Get", 
					                    GameManager.instance.playerProfil.user.userId,
					                    new Action<object,Exception,object>[]{ this.UpdateSOCallback, callback }, 
					                    userState,
							     displayLoader,
							     true, RestIO.RESTMethod.GET
						);
		}
		else
		{
			RestIO.instance.Request<FriendsS[]> 
					(
					"Friends",
					"Get", 
					                    GameManager.instance.playerProfil.user.userId,
					                    new Action<object,Exception,object>[]{ this.UpdateSOCallback, callback }, 
					                    userState,
					                    true, true, RestIO.RESTMethod.GET
						);	
		}
    }

    /// <summary>
    /// Merges the server array into list in two passes: first drop stale entries, then update or
    /// add every server entry through UpdateFriends.
    /// </summary>
    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            if(obj is FriendsS[] && obj != null)
            {
                // This local list shadows the field; this.list is the stored friend list.
                FriendsS[] list = (FriendsS[])obj;

                //remove deleted friends
                for (int i = 0; i < this.list.Count; i++)
                {
                    FriendsS f = Array.Find(list, e => e.id == this.list[i].id);
                    // Facebook entries are kept even when the server omits them.
                    if (f == null && this.list[i].fbUser == null)
                    {
                        this.list.RemoveAt(i);
                        // Steps back after RemoveAt so the element shifted into index i is checked
                        // next: with [A, B] and A gone, i becomes -1, then 0 again for B.
                        i--;
                    }
                }

                //check new friends and update data
                for (int i = 0; i < list.Length; i++)
                {
                    UpdateFriends(list[i]);
                }

                if (friendsChanged != null)
                {
                    this.friendsChanged();
                }

                if (OnEventSo != null)
                {
                    OnEventSo();
                }
            }
        }
        else
        {
            // The whole list, Facebook entries included, is cleared on NotExistException, and no
            // event is raised.
            if (error is NotExistException)
            {
                this.list.Clear();
            }
        }
    }

    /// <summary>
    /// Updates a known friend in place, so references held elsewhere stay current, or appends a
    /// copy of an unknown one. gameId, name and tokenid are set only when the entry is created.
    /// </summary>
    public void UpdateFriends(FriendsS friend)
    {
        FriendsS mFriend = this.list.Find(match => match.id == friend.id);
        if (mFriend != null)
        {
            mFriend.isConnected = friend.isConnected;
            mFriend.avatarId = friend.avatarId;
            // An existing fbUser is kept; the server value only fills an empty one.
            if(mFriend.fbUser == null)
            {
                mFriend.fbUser = friend.fbUser;
            }
            mFriend.fbId = friend.fbId;
            mFriend.friendAcceptedId = friend.friendAcceptedId;
            mFriend.lastSentGift = friend.lastSentGift;
            mFriend.lastSentRequest = friend.lastSentRequest;
            mFriend.now = friend.now;
            mFriend.playerLevel = friend.playerLevel;
            mFriend.rank = friend.rank;
            mFriend.signalId = friend.signalId;
            mFriend.userAcceptedId = friend.userAcceptedId;
            mFriend.totalBattles = friend.totalBattles;
            mFriend.totalWins = friend.totalWins;
        }
        else
        {
            mFriend = new FriendsS() 
					{	
							id = friend.id,
							gameId = friend.gameId,
							name = friend.name,
							tokenid = friend.tokenid,
							isConnected = friend.isConnected,
							avatarId = friend.avatarId,
							fbUser = friend.fbUser,
							fbId = friend.fbId,
							friendAcceptedId = friend.friendAcceptedId,
							lastSentGift = friend.lastSentGift,
							lastSentRequest = friend.lastSentRequest,
							now = friend.now,
							playerLevel = friend.playerLevel,
							rank = friend.rank,
							signalId = friend.signalId,
							userAcceptedId = friend.userAcceptedId,
                            totalBattles = friend.totalBattles,
                            totalWins = friend.totalWins
					};
            this.list.Add(mFriend);
        }
    }

    /// <summary>
    /// Add and Remove do nothing here; list changes only through UpdateFriends and the request
    /// callbacks.
    /// </summary>
    public override void Add(BaseC item)
    {
    }

    public override void Remove(BaseC item)
    {
    }

    /// <summary>
    /// Unknown ids are ignored and raise no OnChangeState.
    /// </summary>
    public void SetState(int id, bool isConnected)
    {
        FriendsS friend = list.Find(f => f.id == id);
        if (friend != null)
        {
            friend.isConnected = isConnected;
            if (OnChangeState != null) OnChangeState(id, isConnected);
        }
    }

    public FriendsS GetFromId(int id)
    {
        return list.Find(f => f.id == id);
    }

    #region FriendsSearch

    /// <summary>
    /// Uses the same profil/GetProfils endpoint as RefreshOne but with the caller's full ProfilS;
    /// SearchCallBack only logs, so results reach the caller through its own callback.
    /// </summary>
    public void Search(ProfilS profilS, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
		RestIO.instance.Request<FriendsS> 
       					 (
						"profil",
						"GetProfils",                    
	                    profilS,
                        new Action<object, Exception, object>[] { this.SearchCallBack, callback },
                        userState,displayLoader,
                        true, RestIO.RESTMethod.POST
				        );
    }
    private void SearchCallBack(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            UnityEngine.Debug.Log("Receive searched friend");
        }
        else
        {
            UnityEngine.Debug.Log("Search friend error : " + error.Message);
        }
    }

    #endregion
    #region GetFromFacebookIds

    /// <summary>
    /// Converts each id with ToString before posting, so any object type is accepted, but a null
    /// element throws NullReferenceException.
    /// </summary>
    public void GetProfilsFromFacebookId(object[] ids,Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        string[] facebookIdsCasted = new string[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            facebookIdsCasted[i] = ids[i].ToString();
        }

        RestIO.instance.Request<FriendsS[]>
                        (
                        "profil",
                        "GetFacebookProfils",
                    facebookIdsCasted,
                    new System.Action<object, System.Exception, object>[] { this.GetProfilsFromFacebookIdCallback , callback },
                    userState, displayLoader,
                    true, RestIO.RESTMethod.POST
                    );
    }

    private void GetProfilsFromFacebookIdCallback(object obj, System.Exception error, object userState)
    {
    }

    #endregion
}
