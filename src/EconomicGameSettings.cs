/*
 * Holds the economic tunables as a GameSetting list with one entry per SettingsRef member, each
 * built with its default by GetSettingPrefab. The constructor fills every entry. UpdateSettings
 * later appends defaults only for members whose name is not yet a refName in the list, so values
 * already present are kept.
 */
using UnityEngine;

public class EconomicGameSettings : GameSetting
{
    public enum SettingsRef
    {
        TwiceSkinReward
    }

    public EconomicGameSettings()
    {
        gameSettingType = "EconomicGameSettings";
        // Casting 0..n-1 back to SettingsRef works only while the members keep their default
        // consecutive values.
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
            case SettingsRef.TwiceSkinReward:
                return new Setting(200, "Gold reward for skin owned", SettingsRef.TwiceSkinReward.ToString());
            // End TwiceSkinReward case
            default:
                throw new NotExistException();
        }
    }
}   
