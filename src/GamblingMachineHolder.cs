/*
 * Gambling machine menu state: entering it switches the resource display to battle points.
 */
using UnityEngine;

public class GamblingMachineHolder : MenuHolder
{
    protected override void OnEnter()
    {
        RessourcesMgr.SelectResource(RessourcesDisplay.RessourceType.BattlePoint);
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnExit()
    {
    }
}
