/*
 * Base container for a typed Setting list keyed by refName string; subclasses fill it and override
 * UpdateSettings, which does nothing here.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameSetting : BaseC {
	
	public string gameSettingType;
	public List<Setting> settings;

	public GameSetting ()
	{
		settings = new List<Setting> ();
		gameSettingType = "GameSetting";
	}

	protected bool AddSetting (Setting setting)
	{
		bool added = false;
		// Contains uses reference equality for Setting, so a new instance with a repeated refName
		// is still added.
		if (!settings.Contains (setting)) {
			settings.Add (setting);
			added = true;
		}
		return added;
	}

	protected bool RemoveSetting (Setting setting)
	{
		return settings.Remove (setting);
	}

    public virtual void UpdateSettings()
    {
        
    }

	public object GetSettingValue (string refName)
	{
		// Find returns null when no refName matches, and calling GetValue on that null throws.
		return settings.Find (s => s.refName == refName).GetValue ();
	}

    public Setting GetSetting (string refName)
    {
        return settings.Find(s => s.refName == refName);
    }
    
}
