using System;

/// <summary>
/// A friend's duel invitation: opening it accepts (the friend refreshed first, so his signalId and
/// state are current: DUELOK to him, then the arena opens for a duel in his room) and removes it.
/// </summary>
public class InBoxDuel : InBoxMessage
{
    public override void Init(EmailsS msg, InBoxManager manager)
    {
        base.Init(msg, manager);
        FriendsS friend = GameManager.instance.friends.GetFromId(msg.senderId);
        this.title.text = this.title.text.Replace("%friendName%", friend != null ? friend.name : string.Empty);
    }

    protected override void OnOpenMessage()
    {
        FriendsS friend = GameManager.instance.friends.GetFromId(this.message.senderId);
        if (friend != null)
        {
            GameManager.instance.friends.RefreshOne(friend, AcceptCallback, friend, true);
        }
        this.Delete();
    }

    private static void AcceptCallback(object obj, Exception error, object userState)
    {
        FriendsS friend = (FriendsS)userState;
        HubClient.instance.SendToClient(friend.signalId, HubClient.MessageType.DUELOK + "|" + GameManager.instance.playerProfil.user.userId);
        HubClient.instance.StartCoroutine(PhotonConnectionManager.AcceptInvitation(friend.id, friend.id));
    }
}
