using System;
using UnityEngine;

/// <summary>
/// When a computer opponent (iaProfilId, a bot profile) may be met: within a player level range;
/// the event ones (dark spirits and bosses) while the event is on, a boss once every dark spirit is
/// beaten. A beaten dark spirit has its name set to 1 in PlayerPrefs.
/// </summary>
[Serializable]
public class IADisplayRule : BaseC
{
    public enum IAType
    {
        Normal,
        DarkSpirit,
        Boss
    }

    public IAType iaType;
    public int iaProfilId;
    public int importanceLvl;
    public int minLevel;
    public int maxLevel = PlayerProfil.LEVELMAX;
    public bool closed;

    /// <summary>
    /// A beaten dark spirit is not met again.
    /// </summary>
    public void TryClose()
    {
        if (iaType == IAType.DarkSpirit && PlayerPrefs.GetInt(name) == 1)
        {
            closed = true;
        }
    }

    public bool CheckDisplay()
    {
        int level = GameManager.instance.playerProfil.user.level.Level;
        if (level < minLevel || level > maxLevel)
        {
            return false;
        }
        if (iaType == IAType.Normal)
        {
            return true;
        }
        if (PlayerPrefs.GetInt("IAEventEnable", 1) != 1)
        {
            return false;
        }
        return iaType == IAType.DarkSpirit || GameManager.instance.iaBossDisplayRules.list.TrueForAll(r => r.iaType != IAType.DarkSpirit || PlayerPrefs.GetInt(r.name) == 1);
    }
}
