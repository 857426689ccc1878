using System;
using UnityEngine;
using IALogic;

/// <summary>
/// The bonus screen before a rematch: once the player has confirmed a passive bonus and the
/// opponent's has arrived, the screen closes and callback goes on.
/// </summary>
public class Phase4Bonus : MonoBehaviour
{
    public Action callback;

    private bool _sent;
    private bool _received;

    /// <summary>
    /// Opened anew when both players asked (each answer says yes): what was confirmed or received
    /// stays, the screen is new with each results scene.
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Confirm button: sends the profile's passive bonus to the opponent.
    /// </summary>
    public void Confirm()
    {
        _sent = true;
        bool againstBot = BaseBot.baseInstance != null && BaseBot.baseInstance.Started;
        PhotonGameNetwork.instance.SendBonusPassiveID(GameManager.instance.playerProfil.user.passiveId, againstBot);
        TryContinue();
    }

    public void OnOpponentPassiveIDReceived()
    {
        _received = true;
        TryContinue();
    }

    /// <summary>
    /// Closes without going on (the opponent left).
    /// </summary>
    public void Cancel()
    {
        callback = null;
        gameObject.SetActive(false);
    }

    private void TryContinue()
    {
        if (_sent && _received)
        {
            gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
