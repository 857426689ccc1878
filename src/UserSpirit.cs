/*
 * A user's spirit with its affinity, equipment ids, jinrai slots and chosen skin. Setting WeaponId
 * or ShieldId, or calling SetViewed, changes the field and then commits the spirit through
 * GameManager's userSpirits. Init, SetWeaponId and SetShieldId change fields without committing.
 * ConvertForServer copies the fields into the server form.
 */
using UnityEngine;
using System;

[Serializable]
public class UserSpirit : BaseC
{
    public int jinRaiAffinity;
    public int spiritId;
    /// <summary>
    /// Private, so it changes only through WeaponId, which commits, or through SetWeaponId and
    /// Init, which do not.
    /// </summary>
    int weaponId;
    public int jinraiIdSlot1;
    public int jinraiIdSlot2;
    public int jinraiIdSlot3;
    int shieldId;
    public int selectedSkin = -1;
    public bool newSpirit = true;

    public int WeaponId
    {
        get { return weaponId; }
        set
        {
            weaponId = value;
            // Each assignment commits at once, so a loop of assignments commits every time;
            // SetViewed passes false as the last argument instead.
            GameManager.instance.userSpirits.CommitOne( this, null, true );
        }
    }

    public int ShieldId
    {
        get { return shieldId; }
        set
        {
            shieldId = value;
            GameManager.instance.userSpirits.CommitOne( this, null, true );
        }
    }

    public UserSpirit()
    {
        // Starts at -1 until it is assigned elsewhere.
        id = -1;
    }

    public void SetViewed()
    {
        newSpirit = false;
        GameManager.instance.userSpirits.CommitOne( this, null, false );
    }

    /// <summary>
    /// Fills the fields without committing and marks the spirit as not new; weapon, shield and skin
    /// default to -1.
    /// </summary>
    public void Init( int lvl, int jinraiAffinity, int spiritId, int weaponId = -1, int shieldId = -1,int skinId = -1 )
    {
        jinRaiAffinity = jinraiAffinity;
        this.spiritId = spiritId;

        this.weaponId = weaponId;
        this.shieldId = shieldId;
        this.newSpirit = false;
        this.selectedSkin = skinId;
    }

    public UserSpiritsS ConvertForServer()
    {
        var spirit = new UserSpiritsS();
        spirit.id = this.id;
        // Requires GameManager.instance and its player profile for the user id.
        spirit.userId = GameManager.instance.playerProfil.user.userId;
        spirit.spiritId = this.spiritId;
        spirit.spiritSkinId = this.selectedSkin;
        spirit.weaponId = this.weaponId;
        spirit.shieldId = this.shieldId;
        spirit.jinraiIdSlot1 = this.jinraiIdSlot1;
        spirit.jinraiIdSlot2 = this.jinraiIdSlot2;
        spirit.jinraiIdSlot3 = this.jinraiIdSlot3;
        return spirit;
    }

    public void SetWeaponId( int id )
    {
        weaponId = id;
    }

    public void SetShieldId( int id )
    {
        shieldId = id;
    }
    public string GetSelectedSkinName()
    {
        // Stays empty when there is no GameManager or no skin matches selectedSkin, for example
        // while it still holds -1.
        var name = string.Empty;
        if (GameManager.instance != null)
        {
            var skin = GameManager.instance.spiritSkins.GetFromId( selectedSkin );
            if (skin != null)
            {
                name = skin.name;
            }
        }
        return name;
    }
}
