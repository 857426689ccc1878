using UnityEngine;

/// <summary>
/// The fight's floating point texts: what kind of points they show, and how fast they drift.
/// </summary>
public class ComboManager : MonoBehaviour
{
    public enum PointState
    {
        Damage,
        Heal
    }

    public static ComboManager Instance;

    public float speedMovePoint = 2f;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
