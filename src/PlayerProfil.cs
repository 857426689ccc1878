/*
 * Player profile that wraps a UserNetwork and adds currency accessors, rune bookkeeping and server
 * sync. UpdateSO fetches the profile and Commit posts changes, and the callbacks copy any ProfilS
 * reply into user. SerializeSet and DeserializeSet save and reload user as bytes, and RestoreSet
 * rebuilds user field by field and sets the static instance.
 */
using UnityEngine;
using System.Linq;
using System;

[Serializable]
public class PlayerProfil : BaseSO
{
    public event Action OnUpdate;
    public Action OnFacebookConnected;
    public const int LEVELMAX = 50;
    /// <summary>
    /// Each entry pairs a level with an xp figure, both rising in steps of five levels from 1 up to
    /// LEVELMAX.
    /// </summary>
    public static readonly LevelStepCalculator.LevelSteps[] LEVELSTEPS = new LevelStepCalculator.LevelSteps[]{
        new LevelStepCalculator.LevelSteps(){level=1, xp=   0},
        new LevelStepCalculator.LevelSteps(){level=5, xp=   10000},
        new LevelStepCalculator.LevelSteps(){level=10, xp=  40000},
        new LevelStepCalculator.LevelSteps(){level=15, xp=  106333},
        new LevelStepCalculator.LevelSteps(){level=20, xp=  237954},
        new LevelStepCalculator.LevelSteps(){level=25, xp=  432825},
        new LevelStepCalculator.LevelSteps(){level=30, xp=  1000000},
        new LevelStepCalculator.LevelSteps(){level=35, xp=  1562500},
        new LevelStepCalculator.LevelSteps(){level=40, xp=  2194787},
        new LevelStepCalculator.LevelSteps(){level=45, xp=  2777778},
        new LevelStepCalculator.LevelSteps(){level=50, xp=  3429355}
    };
    /// <summary>
    /// These properties read and write straight through to user, so user must be set before any of
    /// them is used.
    /// </summary>
    public int JinraiParchment
    {
        get { return user.jinraiParchment; }
        set { user.jinraiParchment = value; }
    }

    public int SpiritRune
    {
        get { return user.spiritRune; }
        set { user.spiritRune = value; }
    }

    public int ForgeScrap
    {
        get { return user.forgeScrap; }
        set { user.forgeScrap = value; }
    }

    public int Gold
    {
        // Gold is stored in the battlePoint field.
        get { return user.battlePoint; }
        set { user.battlePoint = value; }
    }

    public int GetRunes( int spiritId )
    {
        // SingleOrDefault gives null when no rune has the id, which returns 0, and it throws if
        // more than one rune does.
        var rune = user.runes.SingleOrDefault( r => r.id == spiritId );
        return rune != null ? rune.count : 0;
    }

    public void SetRunes( SpiritRune rune )
    {
        // A new id stores the passed object itself; a known id adds its count, so two calls with
        // count 3 leave 6.
        var foundRune = user.runes.SingleOrDefault( r => r.id == rune.id );
        if ( foundRune == null )
        {
            user.runes.Add( rune );
        }
        else
        {
            foundRune.count += rune.count;
        }
    }

    public int baseSlotNumber = 3;
    public int maxSlotNumber = 10;

    [NonSerialized]
    public static PlayerProfil instance;

    public UserNetwork user;

    public override void UpdateSO( object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true )
    {
        // The param argument is not read; the request sends user.userId and hands RestIO both
        // UpdateCallback and the caller's callback.
        RestIO.instance.Request<ProfilS>( "profil", "GetProfil", user.userId, new Action<object, Exception, object>[] { UpdateCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.GET );
    }

    public void UpdateCallback( object obj, Exception error, object userState )
    {
        // Only a successful ProfilS reply updates user and raises OnUpdate; errors and other reply
        // types change nothing here.
        if ( error == null )
        {
            if ( obj != null && obj is ProfilS )
            {
                user.SetUser( (ProfilS)obj );
                if(this.OnUpdate != null)
                {
                    OnUpdate();
                }
            }
        }
    }

    public override void Commit( object[] param, Action<object, Exception, object> callback = null, object userState = null, bool displayLoader = true )
    {
        // Null or empty param defaults to a two-element array holding UpdateTag.All and true.
        if ( param == null || param.Length == 0 )
        {
            param = new object[] { new UpdateTag[1] { UpdateTag.All }, true };
        }

        if ( param.Length == 1 )
        {
            // param[0] must be an UpdateTag[], which ConvertForServer uses to build the posted
            // data; any other type makes the cast throw.
            RestIO.instance.Request<ProfilS>( "Profil", "UpdateProfil", user.ConvertForServer( (UpdateTag[])param[0] ), new Action<object, Exception, object>[] { CommitCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.POST );
        }
        else
        {
            RestIO.instance.Request<ProfilS>( "Profil", "UpdateProfil", user.ConvertForServer( (UpdateTag[])param[0] ), new Action<object, Exception, object>[] { CommitCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.POST );
        }
    }

    private void CommitCallback( object obj, Exception error, object userState )
    {
        // Works like UpdateCallback but does not raise OnUpdate.
        if ( error == null )
        {
            if ( obj != null && obj is ProfilS )
            {
                user.SetUser( (ProfilS)obj );
            }
        }
    }

    public int GetSlotNumber()
    {
        return 10;
    }

    public void Fill( PlayerProfil playerProfil )
    {
        // Only the fields listed here are copied; gameId, runes and the currency fields keep
        // whatever a new UserNetwork starts with.
        user = new UserNetwork();
        user.userId = playerProfil.user.userId;
        user.userName = playerProfil.user.userName;
        user.level = playerProfil.user.level;
        user.title = playerProfil.user.title;
        user.stats = playerProfil.user.stats;
        user.passiveId = playerProfil.user.passiveId;
        user.spiritId = playerProfil.user.spiritId;
        user.energy = playerProfil.user.energy;
        user.gems = playerProfil.user.gems;
        user.battlePoint = playerProfil.user.battlePoint;
        user.partyTry = playerProfil.user.partyTry;
        user.perchemin = playerProfil.user.perchemin;
        user.tokenId = playerProfil.user.tokenId;
        user.totalBattles = playerProfil.user.totalBattles;
        user.totalWins = playerProfil.user.totalWins;
    }

    protected override void RestoreSet( object so )
    {
        // so must be a UserNetwork or the cast throws; runes is assigned, not copied, so both
        // objects share it.
        var savedUser = (UserNetwork)so;
        user = new UserNetwork();
        user.userId = savedUser.userId;
        user.userName = savedUser.userName;
        user.level = savedUser.level;
        user.title = savedUser.title;
        user.stats = savedUser.stats;
        user.passiveId = savedUser.passiveId;
        user.spiritId = savedUser.spiritId;
        user.energy = savedUser.energy;
        user.gems = savedUser.gems;
        user.battlePoint = savedUser.battlePoint;
        user.partyTry = savedUser.partyTry;
        user.perchemin = savedUser.perchemin;
        user.tokenId = savedUser.tokenId;
        user.gameId = savedUser.gameId;
        user.fbId = savedUser.fbId;
        user.creator = savedUser.creator;
        user.avatarId = savedUser.avatarId;
        user.timeBeforeNextTick = savedUser.timeBeforeNextTick;
        user.jinraiParchment = savedUser.jinraiParchment;
        user.spiritRune = savedUser.spiritRune;
        user.forgeScrap = savedUser.forgeScrap;
        user.bossRock = savedUser.bossRock;
        user.bossChain = savedUser.bossChain;
        user.runes = savedUser.runes;
        user.totalBattles = savedUser.totalBattles;
        user.totalWins = savedUser.totalWins;
        user.regenWeapon = savedUser.regenWeapon;
        user.regenShield = savedUser.regenShield;
        user.doneTutorials = savedUser.doneTutorials;

        instance = this;
    }

    public override byte[] SerializeSet()
    {
        // Only user is written; DeserializeSet feeds these bytes back through RestoreSet.
        return user.ObjectToByteArray();
    }

    public override void DeserializeSet( byte[] data )
    {
        RestoreSet( data.ByteArrayToObject() );
    }
}
