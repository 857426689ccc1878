using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fight's camera: it follows each player's fighter, or a custom target that an animation
/// names for a while.
/// </summary>
public class FightCamera : MonoBehaviour
{
    public static FightCamera instance;

    private readonly Dictionary<Player, Transform> _customTargets = new Dictionary<Player, Transform>();

    private void Awake()
    {
        instance = this;
    }

    public void SetCustomTarget(Player player, Transform target)
    {
        _customTargets[player] = target;
    }

    public void RestoreCustomTarget(Player player)
    {
        _customTargets.Remove(player);
    }
}
