/*
 * Main menu state: entering it selects battle points and refreshes the notification badges, and
 * leaving it stops the islands movement.
 */
using UnityEngine;


public class MainMenuHolder : MenuHolder
{
    [Space(10)]
    public MainMenuIslandsMovement islandsMovement;
    public MainMenuNotificationManager notificationManager;

    protected override void OnEnter()
    {
        RessourcesMgr.SelectResource(RessourcesDisplay.RessourceType.BattlePoint);
        // Badges are recomputed on every entry, not only when an event arrives.
        notificationManager.Refresh();
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnExit()
    {
        islandsMovement.StopMovement();
    }
}
