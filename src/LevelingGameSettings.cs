/*
 * Holds three player jinrai slot values as Settings keyed by their SettingsRef names, defaulting
 * to 0, 10 and 20. The constructor adds all three. UpdateSettings appends defaults only for names
 * absent from the list and leaves present values alone.
 */
using UnityEngine;

[System.Serializable]
public class LevelingGameSettings : GameSetting {

    public enum SettingsRef
    {
        PlayerFirstJRSlot, PlayerSecondJRSlot, PlayerThirdJRSlot
    }

    public LevelingGameSettings()
    {
        gameSettingType = "LevelingGameSettings";
        // The index loops assume the enum members keep implicit values 0, 1 and 2.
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
            // The check is by name, so a list that already holds PlayerSecondJRSlot with another
            // value keeps that value.
            if (!settings.Exists(s => s.refName == ((SettingsRef)i).ToString()))
            {
                AddSetting(GetSettingPrefab((SettingsRef)i));
            }
        }
    }

    private Setting GetSettingPrefab(SettingsRef reference)
    {
        switch (reference)
        {
            case SettingsRef.PlayerFirstJRSlot:
                return new Setting(0, "Player first jinrai slot", SettingsRef.PlayerFirstJRSlot.ToString());
            // End PlayerFirstJRSlot case
            case SettingsRef.PlayerSecondJRSlot:
                return new Setting(10, "Player second jinrai slot", SettingsRef.PlayerSecondJRSlot.ToString());
            // End PlayerSecondJRSlot case
            case SettingsRef.PlayerThirdJRSlot:         
                return new Setting(20, "Player third jinrai slot", SettingsRef.PlayerThirdJRSlot.ToString());
            // End PlayerThirdJRSlot case
            default:
                // Reached only by an int cast outside the three members.
                throw new NotExistException();
        }
    }
}
