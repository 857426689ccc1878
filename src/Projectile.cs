using UnityEngine;

/// <summary>
/// A particle thrown at the opponent, with the shock effect shown where it lands.
/// </summary>
public class Projectile : MonoBehaviour
{
    public GameObject particleShock;
}
