/*
 * Keeps boss event progress in PlayerPrefs after bot fights. Each results scene decrements the
 * "IAEventFight" countdown. Meeting a listed Dark Spirit or Boss rule redraws the countdown, and a
 * win records progress: a Dark Spirit win sets its flag, and a Boss win clears all Dark Spirit
 * flags and turns "IAEventEnable" off once every Boss flag reads 1. Reset forces all keys back to
 * a fresh cycle, while CheckPlayerPrefs only creates the keys that are missing.
 */
using UnityEngine;

public class IABossEventUpdater : MonoBehaviour
{
    /// <summary>
    /// Inclusive bounds for the countdown draw, read in Awake from the matchmaking settings.
    /// </summary>
    int minFight = 0;
    int maxFight = 0;
    void Awake()
    {
        minFight = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.BotMeetRndMinFight.ToString());
        maxFight = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.BotMeetRndMaxFight.ToString());
    }
    // Use this for initialization
    void Start()
    {

        // The countdown is decremented without a lower bound, so it can go below zero (3 becomes
        // 2, and 0 becomes -1).
        if (PlayerPrefs.HasKey("IAEventFight"))
        {
            int fightStep = PlayerPrefs.GetInt("IAEventFight");
            PlayerPrefs.SetInt("IAEventFight", (fightStep - 1));

            Debug.Log("<color=lime>Fight number updated : " + (fightStep - 1) + ".</color>");
        }


        IADisplayRule iaRule = null;

        if(IALogic.BaseBot.baseInstance != null)
        {
            iaRule = IALogic.BaseBot.baseInstance.Rule;
        }
        

        // Only bots whose rule is in the boss display list affect the event; any other fight only
        // decrements the countdown.
        if (iaRule != null && GameManager.instance.iaBossDisplayRules.list.Contains(iaRule))
        {
            if (iaRule.iaType == IADisplayRule.IAType.DarkSpirit || iaRule.iaType == IADisplayRule.IAType.Boss)
            {

                // Random.Range with ints excludes its maximum, so maxFight+1 makes the draw
                // inclusive (min 2, max 5 gives 2 to 5). The redraw happens even when the fight
                // was lost.
                PlayerPrefs.SetInt("IAEventFight", Random.Range(minFight, maxFight+1));

                if (!FighterManager.instance.IsP1Winner)
                {
                    return;
                }

               

                if (iaRule.iaType == IADisplayRule.IAType.DarkSpirit)
                {
                    PlayerPrefs.SetInt(iaRule.name, 1);
                }
                Debug.Log("<color=lime>IAEvent updated. " + iaRule.name + " defeated.</color>");


                // Defeating a Boss starts a new Dark Spirit cycle by zeroing every Dark Spirit
                // flag.
                if (iaRule.iaType == IADisplayRule.IAType.Boss)
                {
                    IADisplayRule[] tempIADispLays = GameManager.instance.iaBossDisplayRules.list.FindAll(delegate(IADisplayRule iaBoss) {
                        return iaBoss.iaType == IADisplayRule.IAType.DarkSpirit;
                    }).ToArray();


                    for (int i = 0; i < tempIADispLays.Length; i++)
                    {
                        PlayerPrefs.SetInt(tempIADispLays[i].name, 0);
                    }


                    tempIADispLays = GameManager.instance.iaBossDisplayRules.list.FindAll(delegate(IADisplayRule iaBoss) {
                        return iaBoss.iaType == IADisplayRule.IAType.Boss;
                    }).ToArray();


                    // A Boss counts as defeated only when its key exists and equals 1; the length
                    // check keeps an empty Boss list from disabling the event.
                    bool allBoss = true;

                    for (int i = 0; i < tempIADispLays.Length; i++)
                    {
                        if (!PlayerPrefs.HasKey(tempIADispLays[i].name) || PlayerPrefs.GetInt(tempIADispLays[i].name) != 1)
                        {
                            allBoss = false;
                        }
                    }

                    if (allBoss && tempIADispLays.Length>0)
                    {
                        PlayerPrefs.SetInt("IAEventEnable", 0);
                        Debug.Log("<color=lime>All boss defeated. Disable IAEvent.</color>");
                    }

                }
            }

        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Turns the event back on, zeroes every Boss and Dark Spirit flag and draws a new countdown,
    /// whatever was stored before.
    /// </summary>
    public static void Reset()
    {
        PlayerPrefs.SetInt("IAEventEnable", 1);


        IADisplayRule[] tempIADispLays = GameManager.instance.iaBossDisplayRules.list.FindAll(delegate(IADisplayRule iaBoss) {
            return iaBoss.iaType == IADisplayRule.IAType.Boss;
        }).ToArray();


        for (int i = 0; i < tempIADispLays.Length; i++)
        {
            PlayerPrefs.SetInt(tempIADispLays[i].name, 0);
        }


        tempIADispLays = GameManager.instance.iaBossDisplayRules.list.FindAll(delegate(IADisplayRule iaBoss) {
            return iaBoss.iaType == IADisplayRule.IAType.DarkSpirit;
        }).ToArray();

        for (int i = 0; i < tempIADispLays.Length; i++)
        {
            PlayerPrefs.SetInt(tempIADispLays[i].name, 0);
        }

        int minFight = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.BotMeetRndMinFight.ToString());
        int maxFight = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.BotMeetRndMaxFight.ToString());

        PlayerPrefs.SetInt("IAEventFight", Random.Range(minFight, maxFight+1));

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Creates only the keys that are missing with their defaults, so stored progress and a running
    /// countdown are kept.
    /// </summary>
    public static void CheckPlayerPrefs()
    {
        if (!PlayerPrefs.HasKey("IAEventEnable"))
        {
            PlayerPrefs.SetInt("IAEventEnable", 1);
        }

        if (!PlayerPrefs.HasKey("IAEventFight"))
        {
            int minFight = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.BotMeetRndMinFight.ToString());
            int maxFight = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.BotMeetRndMaxFight.ToString());

            PlayerPrefs.SetInt("IAEventFight", Random.Range(minFight, maxFight + 1));
        }


        IADisplayRule[] tempIADispLays = GameManager.instance.iaBossDisplayRules.list.FindAll(delegate(IADisplayRule iaBoss) {
            return iaBoss.iaType == IADisplayRule.IAType.Boss;
        }).ToArray();


        for (int i = 0; i < tempIADispLays.Length; i++)
        {
            if (!PlayerPrefs.HasKey(tempIADispLays[i].name))
            { 
                PlayerPrefs.SetInt(tempIADispLays[i].name, 0);
            }
        }


        tempIADispLays = GameManager.instance.iaBossDisplayRules.list.FindAll(delegate(IADisplayRule iaBoss) {
            return iaBoss.iaType == IADisplayRule.IAType.DarkSpirit;
        }).ToArray();

        for (int i = 0; i < tempIADispLays.Length; i++)
        {
            if (!PlayerPrefs.HasKey(tempIADispLays[i].name))
            {
                PlayerPrefs.SetInt(tempIADispLays[i].name, 0);
            }
        }

        PlayerPrefs.Save();
    }
}
