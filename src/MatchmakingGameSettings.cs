/*
 * Holds matchmaking settings as int Settings keyed by SettingsRef names: PlayerLevelRange 20,
 * BotMeetRndMinFight 4 and BotMeetRndMaxFight 8. The constructor adds every member's default.
 * UpdateSettings appends only the names missing from the list.
 */
using UnityEngine;

[System.Serializable]
public class MatchmakingGameSettings : GameSetting {

    public enum SettingsRef
    {
        PlayerLevelRange, BotMeetRndMinFight, BotMeetRndMaxFight
    }

    public MatchmakingGameSettings()
    {
        gameSettingType = "MatchmakingGameSettings";
        // Casting i to SettingsRef relies on the members keeping implicit values 0..2.
        int nbRef = System.Enum.GetValues(typeof(SettingsRef)).Length;
        for (int i = 0; i < nbRef; ++i)
        {
            AddSetting(GetSettingPrefab((SettingsRef)i));
        }
    }

    public override void UpdateSettings()
    {
        int nbRef = System.Enum.GetValues(typeof(SettingsRef)).Length;
        for (int i = 0; i < nbRef; ++i)
        {
            // Matching by refName keeps any value already loaded; AddSetting's own Contains check
            // compares references and would not.
            if (!settings.Exists(s => s.refName == ((SettingsRef)i).ToString()))
            {
                AddSetting(GetSettingPrefab((SettingsRef)i));
            }
        }
    }

    private Setting GetSettingPrefab(SettingsRef reference)
    {
        // The second string is only a display label; lookups use the third, the enum name.
        switch (reference)
        {
            case SettingsRef.PlayerLevelRange:
                return new Setting(20, "Player ILvl range", SettingsRef.PlayerLevelRange.ToString());
            // End PlayerLevelRange case
            case SettingsRef.BotMeetRndMinFight:
                return new Setting(4, "Minimum fight to meet IA", SettingsRef.BotMeetRndMinFight.ToString());
            // End BotMeetRndMinFight case
            case SettingsRef.BotMeetRndMaxFight:
                return new Setting(8, "Minimum fight to meet IA", SettingsRef.BotMeetRndMaxFight.ToString());
            // End BotMeetRndMaxFight case
            default:
                throw new NotExistException();
        }
    }
}
