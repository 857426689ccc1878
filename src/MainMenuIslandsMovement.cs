using UnityEngine;

/// <summary>
/// The main menu's floating islands: they bob up and down while the menu shows, from when it is
/// enabled until StopMovement.
/// </summary>
public class MainMenuIslandsMovement : MonoBehaviour
{
    public Transform[] islands = new Transform[0];
    public float amplitude = 10f;
    public float period = 4f;

    private Vector3[] _rest;
    private float _time;
    private bool _moving;

    void OnEnable()
    {
        _rest = new Vector3[islands.Length];
        for (int i = 0; i < islands.Length; i++)
        {
            _rest[i] = islands[i].localPosition;
        }
        _time = 0f;
        _moving = true;
    }

    void Update()
    {
        if (!_moving)
        {
            return;
        }
        _time += Time.deltaTime;
        for (int i = 0; i < islands.Length; i++)
        {
            // Each island is a little out of phase with the one before.
            float offset = Mathf.Sin((_time / period + (float)i / islands.Length) * 2f * Mathf.PI) * amplitude;
            islands[i].localPosition = _rest[i] + new Vector3(0f, offset, 0f);
        }
    }

    /// <summary>
    /// The islands go back to where they rest and stay there.
    /// </summary>
    public void StopMovement()
    {
        if (_moving)
        {
            for (int i = 0; i < islands.Length; i++)
            {
                islands[i].localPosition = _rest[i];
            }
        }
        _moving = false;
    }
}
