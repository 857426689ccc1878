/*
 * Defines one default numeric setting per SettingsRef value and keeps a settings list in step with
 * that enum. The constructor adds every default in enum order. UpdateSettings later adds only
 * those whose type string, the enum member's name, is missing, so a list lacking newer members
 * gains them while existing entries keep their values. GetSettingPrefab is the one table of
 * defaults both paths use.
 */
using System;

[Serializable]
public class PlayerILvlSettings : GameSetting
{
    /// <summary>
    /// Members carry no explicit numbers, so they run 0 to 15; both loops cast the index back to
    /// this enum, so members must stay contiguous from zero.
    /// </summary>
    [Serializable]
    public enum SettingsRef
    {
        UselessHammerPoints,
        CommonHammerPoints,
        RareHammerPoints,
        FantasticHammerPoints,
        LegendaryHammerPoints,
        SignatureHammerPoints,
        UselessShieldPoints,
        CommonShieldPoints,
        RareShieldPoints,
        FantasticShieldPoints,
        LegendaryShieldPoints,
        SignatureShieldPoints,
        MaxStatPoints,
        JinraiSlotPoints,
        JinraiLevelPoints,
        JinraiInvocationPoints
    }

    /// <summary>
    /// Passes AddSetting sixteen defaults, from UselessHammerPoints at index 0 to
    /// JinraiInvocationPoints at index 15.
    /// </summary>
    public PlayerILvlSettings()
    {
        gameSettingType = "PlayerILvlSettings";

        //  Create default setting
        for (int i = 0, enumNb = Enum.GetValues(typeof(SettingsRef)).Length; i < enumNb; ++i)
            AddSetting(GetSettingPrefab((SettingsRef)i));
    }

    /// <summary>
    /// Matching is by type string, so renaming an enum member leaves its old entry unmatched and
    /// adds a fresh default beside it. Example: if settings holds only the first twelve types,
    /// MaxStatPoints through JinraiInvocationPoints are added with 2, 15, 2 and 10.
    /// </summary>
    public override void UpdateSettings()
    {
        //  Go through all enum
        for (int i = 0, enumNb = Enum.GetValues(typeof(SettingsRef)).Length; i < enumNb; ++i)
        {
            //  If setting does not exist (new version)
            if (!settings.Exists(s => s.type == ((SettingsRef)i).ToString()))
            {
                //  Add it
                AddSetting(GetSettingPrefab((SettingsRef)i));
            }
        }
    }

    /// <summary>
    /// Builds a new Setting from a number, a label and the enum name as its type; Hammer and Shield
    /// tiers both step by 5, from 5 for Useless to 30 for Signature.
    /// </summary>
    Setting GetSettingPrefab(SettingsRef reference)
    {
        switch (reference)
        {
            case SettingsRef.UselessHammerPoints:     return new Setting(5, "Useless Hammer points", SettingsRef.UselessHammerPoints.ToString());
            case SettingsRef.CommonHammerPoints:      return new Setting(10, "Common Hammer points", SettingsRef.CommonHammerPoints.ToString());
            case SettingsRef.RareHammerPoints:        return new Setting(15, "Rare Hammer points", SettingsRef.RareHammerPoints.ToString());
            case SettingsRef.FantasticHammerPoints:   return new Setting(20, "Fantastic Hammer points", SettingsRef.FantasticHammerPoints.ToString());
            case SettingsRef.LegendaryHammerPoints:   return new Setting(25, "Legendary Hammer points", SettingsRef.LegendaryHammerPoints.ToString());
            case SettingsRef.SignatureHammerPoints:   return new Setting(30, "Signature Hammer points", SettingsRef.SignatureHammerPoints.ToString());
            case SettingsRef.UselessShieldPoints:     return new Setting(5, "Useless Shield points", SettingsRef.UselessShieldPoints.ToString());
            case SettingsRef.CommonShieldPoints:      return new Setting(10, "Common Shield points", SettingsRef.CommonShieldPoints.ToString());
            case SettingsRef.RareShieldPoints:        return new Setting(15, "Rare Shield points", SettingsRef.RareShieldPoints.ToString());
            case SettingsRef.FantasticShieldPoints:   return new Setting(20, "Fantastic Shield points", SettingsRef.FantasticShieldPoints.ToString());
            case SettingsRef.LegendaryShieldPoints:   return new Setting(25, "Legendary Shield points", SettingsRef.LegendaryShieldPoints.ToString());
            case SettingsRef.SignatureShieldPoints:   return new Setting(30, "Signature Shield points", SettingsRef.SignatureShieldPoints.ToString());
            // MaxStat and Jinrai level points use 2, the smallest numbers in the table.
            case SettingsRef.MaxStatPoints:           return new Setting(2, "MaxStat equipment points", SettingsRef.MaxStatPoints.ToString());
            case SettingsRef.JinraiSlotPoints:        return new Setting(15, "Jinrai unlock slot points", SettingsRef.JinraiSlotPoints.ToString());
            case SettingsRef.JinraiLevelPoints:       return new Setting(2, "Jinrai level points", SettingsRef.JinraiLevelPoints.ToString());
            case SettingsRef.JinraiInvocationPoints:  return new Setting(10, "Invocation points", SettingsRef.JinraiInvocationPoints.ToString());

            // Reached only by a value outside the enum, such as an int above 15 cast in; both
            // loops stay within range.
            default: throw new NotExistException();
        }
    }
}
