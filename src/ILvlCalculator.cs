using System;
using UnityEngine;

/// <summary>
/// The player's item level, which matchmaking groups players by: points for the rarity of the
/// current spirit's hammer and shield and for each filled jinrai slot (PlayerILvlSettings, or its
/// defaults when the game settings have none).
/// </summary>
public static class ILvlCalculator
{
    public static int GetPlayerILvl(GameManager gm)
    {
        GameSetting settings = gm.gameSettings.GetSettingFromType("PlayerILvlSettings") ?? new PlayerILvlSettings();
        UserSpirit spirit = gm.userSpirits.GetFromId(gm.playerProfil.user.spiritId);
        float points = 0f;

        UserEquipment weapon = gm.userWeapons.GetCurrent(EquipmentType.Weapon, spirit);
        if (weapon != null)
        {
            points += Convert.ToSingle(settings.GetSettingValue(weapon.rarity + "HammerPoints"));
        }
        UserEquipment shield = gm.userShields.GetCurrent(EquipmentType.Shield, spirit);
        if (shield != null)
        {
            points += Convert.ToSingle(settings.GetSettingValue(shield.rarity + "ShieldPoints"));
        }

        float slotPoints = Convert.ToSingle(settings.GetSettingValue(PlayerILvlSettings.SettingsRef.JinraiSlotPoints.ToString()));
        foreach (int slot in new[] { spirit.jinraiIdSlot1, spirit.jinraiIdSlot2, spirit.jinraiIdSlot3 })
        {
            if (slot > 0)
            {
                points += slotPoints;
            }
        }
        return Mathf.RoundToInt(points);
    }
}
