/*
 * Behavior tree condition that succeeds when the fight system's last chosen jinrai for the
 * selected player is anything other than None.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("UJKP/Jinrai")]
public class JinraiLaunched : Conditional
{

    public Player player;

    public override TaskStatus OnUpdate()
    {
        bool hasLaunchedJinrai = false;
        if (player == Player.Player1)
        {
            hasLaunchedJinrai = FightSystem.instance.LastChoosenJinraiP1 != Symbol.SymbolType.None;
        }
        else if (player == Player.Player2)
        {
            hasLaunchedJinrai = FightSystem.instance.LastChoosenJinraiP2 != Symbol.SymbolType.None;
        }
        // Any player value other than Player1 or Player2 leaves the flag false, so the task fails.
        return hasLaunchedJinrai ? TaskStatus.Success : TaskStatus.Failure;
    }
}
