using UnityEngine;

/// <summary>
/// A friend's duel invitation: opening it accepts (DUELOK to the friend, then the arena opens for a
/// duel in the friend's room) and removes it.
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
            HubClient.instance.SendToClient(friend.signalId, HubClient.MessageType.DUELOK + "|" + GameManager.instance.playerProfil.user.userId);
        }
        HubClient.instance.StartCoroutine(PhotonConnectionManager.AcceptInvitation(this.message.senderId, this.message.senderId));
        this.Delete();
    }
}
