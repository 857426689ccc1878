using UnityEngine;

/// <summary>
/// Holder of the jinrai animations of the fight scene.
/// </summary>
public class JinRaiAnimationManager : MonoBehaviour
{
}
