using System;
using UnityEngine;

/// <summary>
/// The player's forge: its three slots and bonus points, kept in step with the server ("Smith").
/// </summary>
[Serializable]
public class Smith : BaseSO
{
    public int xp;
    public int buyedBonusPoints;
    public int bonusXpSpendPoints;
    public int bonusForgeSpendPoints;
    public int bonusTimeSpendPoints;
    public ForgeSlot forgeSlot1 = new ForgeSlot();
    public ForgeSlot forgeSlot2 = new ForgeSlot();
    public ForgeSlot forgeSlot3 = new ForgeSlot();
    public SmithStats smithStats;

    public PlayerLevelMgr smithLevel
    {
        get { return new PlayerLevelMgr { xp = xp, steps = smithStats.levelSteps }; }
    }

    public int MaxPerBonusPoints
    {
        get { return smithStats.maxPerBonusPoints; }
    }

    /// <summary>
    /// A point for each smith level and each point bought, less those spent on the bonuses.
    /// </summary>
    public int AvailableForgePoints
    {
        get { return smithLevel.Level + buyedBonusPoints - bonusXpSpendPoints - bonusForgeSpendPoints - bonusTimeSpendPoints; }
    }

    public ForgeSlot GetSlot(int slotNumber)
    {
        return slotNumber == 1 ? forgeSlot1 : slotNumber == 2 ? forgeSlot2 : forgeSlot3;
    }

    public int GetBusySlotCount()
    {
        return Array.FindAll(new ForgeSlot[] { forgeSlot1, forgeSlot2, forgeSlot3 }, s => s.slotState == ForgeSlot.State.Busy).Length;
    }

    public int GetUnlockPrice(int slotNumber)
    {
        return smithStats.unlockPrices[slotNumber - 1];
    }

    /// <summary>
    /// The gems that end a slot's forging now: one for each started minutesPerGem left.
    /// </summary>
    public int GetRetrieveCost(int slotNumber)
    {
        double minutes = (GetSlot(slotNumber).endForging - BKTimerManager.GetDate()).TotalMinutes;
        return Math.Max(0, (int)Math.Ceiling(minutes / smithStats.minutesPerGem));
    }

    /// <summary>
    /// The scrap to forge a stat of an equipment of this rarity, less the cost bonus (a negative
    /// percentage on its curve).
    /// </summary>
    public int GetForgeCost(Rarity rarity, int forgedCount)
    {
        int cost = smithStats.forgeCosts[(int)rarity] + smithStats.forgeCostPerForge * forgedCount;
        return Mathf.RoundToInt(cost * (100f + smithStats.bonusForgeCostCurve.Evaluate(bonusForgeSpendPoints)) / 100f);
    }

    public void UnlockSlot(int slotNumber)
    {
        GetSlot(slotNumber).UnlockSlot();
        Commit(null);
    }

    /// <summary>
    /// Takes the forged equipment out of its slot (force: ends the forging now, paid for by the
    /// caller); a retrieved equipment gives the smith xp, raised by the xp bonus.
    /// </summary>
    public bool RetrieveEquipment(int slotNumber, bool force)
    {
        ForgeSlot slot = GetSlot(slotNumber);
        bool done = force ? slot.RetrieveSooner(BKTimerManager.GetDate()) : slot.Retrieve(BKTimerManager.GetDate());
        if (done)
        {
            xp += Mathf.RoundToInt(smithStats.forgeXp * (100f + smithStats.bonusXpCurve.Evaluate(bonusXpSpendPoints)) / 100f);
        }
        if (done || force)
        {
            Commit(null);
        }
        return done;
    }

    public void AddBonusPoints(int xpPoints, int costPoints, int timePoints)
    {
        bonusXpSpendPoints += xpPoints;
        bonusForgeSpendPoints += costPoints;
        bonusTimeSpendPoints += timePoints;
        Commit(null);
    }

    public void ResetPoints()
    {
        bonusXpSpendPoints = bonusForgeSpendPoints = bonusTimeSpendPoints = 0;
        Commit(null);
    }

    public void BuyBonusPoints()
    {
        buyedBonusPoints++;
        Commit(null);
    }

    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        RestIO.instance.Request<SmithS>("Smith", "GetSmith", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { UpdateSOCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.GET);
    }

    public override void Commit(object[] param, Action<object, Exception, object> callback = null, object userState = null, bool displayLoader = true)
    {
        SmithS smith = new SmithS
        {
            userId = GameManager.instance.playerProfil.user.userId,
            xp = xp,
            buyedBonusPoints = buyedBonusPoints,
            bonusXpSpendPoints = bonusXpSpendPoints,
            bonusForgeSpendPoints = bonusForgeSpendPoints,
            bonusTimeSpendPoints = bonusTimeSpendPoints,
            forgeSlot1 = forgeSlot1,
            forgeSlot2 = forgeSlot2,
            forgeSlot3 = forgeSlot3
        };
        RestIO.instance.Request<SmithS>("Smith", "UpdateSmith", smith,
            new Action<object, Exception, object>[] { UpdateSOCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.POST);
    }

    /// <summary>
    /// A player with no forge on the server yet keeps the local one.
    /// </summary>
    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        SmithS smith = obj as SmithS;
        if (error != null || smith == null)
        {
            Debug.LogWarning("Smith not updated : " + (error != null ? error.Message : "no answer"));
            return;
        }
        xp = smith.xp;
        buyedBonusPoints = smith.buyedBonusPoints;
        bonusXpSpendPoints = smith.bonusXpSpendPoints;
        bonusForgeSpendPoints = smith.bonusForgeSpendPoints;
        bonusTimeSpendPoints = smith.bonusTimeSpendPoints;
        forgeSlot1 = smith.forgeSlot1 ?? forgeSlot1;
        forgeSlot2 = smith.forgeSlot2 ?? forgeSlot2;
        forgeSlot3 = smith.forgeSlot3 ?? forgeSlot3;
    }

    /// <summary>
    /// A new forge: slot 1 open, slots 2 and 3 locked, no points spent.
    /// </summary>
    public void Reset()
    {
        xp = 0;
        buyedBonusPoints = 0;
        bonusXpSpendPoints = 0;
        bonusForgeSpendPoints = 0;
        bonusTimeSpendPoints = 0;
        forgeSlot1.Reset(1);
        forgeSlot2.Reset(2);
        forgeSlot3.Reset(3);
    }

    /// <summary>
    /// A timer, named after its slot, for each slot that is forging; the main menu's badges listen
    /// to it if they are already there.
    /// </summary>
    public void CreateTimers()
    {
        foreach (ForgeSlot slot in new ForgeSlot[] { forgeSlot1, forgeSlot2, forgeSlot3 })
        {
            if (slot.slotState == ForgeSlot.State.Busy)
            {
                BKTimerManager.CreateTimer(slot.name, slot.endForging);
                MainMenuNotificationManager.SubscribeForgeSlot(slot.slotNumber);
            }
        }
    }
}
