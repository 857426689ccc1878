/*
 * Starts the linked monster bot with the setup value when that value is an int; any other value is
 * ignored.
 */
using UnityEngine;
using IALogic;

public class MultiItemsBotLoader : MultiItemsChild {

    public PVEMonsterBot monsterBot;

    public override void Setup(object parametter) {
        if (parametter is int) {
            monsterBot.StartBot((int)parametter, null);
        }
    }
}
