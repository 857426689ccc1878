using UnityEngine;

/// <summary>
/// "Main Menu": the arena lobby's boss event tab (its panel is made with the arena's): the button
/// that enters the event.
/// </summary>
public static partial class MainMenuScene
{
    private static void BossEvent(GameObject canvas)
    {
        var manager = canvas.transform.Find("Arena").GetComponent<PhasePre0Manager>();
        FirstScene.Button(manager.bossEvent, "Fight", manager.OpenEvent);
    }
}
