/*
 * Serializable record of one friend: identity, level, avatar, connection flag, nullable request
 * and gift timestamps, and battle totals.
 */
using System;
using UnityEngine;

[Serializable]
public class FriendsS
{
    public int id;
    public string name;
    public int rank;
    public string tokenid;
    public int playerLevel;
    public int avatarId;
    public int userAcceptedId;
    public int friendAcceptedId;
    public bool isConnected=false;
    public string signalId;
    public DateTime? lastSentRequest;
    public DateTime? lastSentGift;
    public DateTime now;
    public string fbId;
    public string gameId;
    /// <summary>
    /// fbUser is skipped when the record is serialized.
    /// </summary>
    [NonSerialized]
    public FacebookUser fbUser;

    public int totalBattles;
    public int totalWins;
}
