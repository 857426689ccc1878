/*
 * Lets an animation event steer the fight camera. "Switch" points this player's camera at
 * customTarget, or at this object when none is set. "Restore" gives the camera back, and any other
 * argument does nothing.
 */
using UnityEngine;

public class FightCameraControler : MonoBehaviour, IEventCaller
{
    public Transform customTarget;
    public Player player;

    public void SwitchTarget()
    {
        FightCamera.instance.SetCustomTarget(player, customTarget != null ? customTarget : transform);
    }

    public void RestoreTarget()
    {
        FightCamera.instance.RestoreCustomTarget(player);
    }

    public void EventImplementation(string argument = null)
    {
        switch (argument)
        {
            case "Switch":
                SwitchTarget();
                break;
            case "Restore":
                RestoreTarget();
                break;
            default:
                break;
        }
    }
}
