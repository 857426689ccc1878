using UnityEngine;

/// <summary>
/// The comet trail drawn between two stars of the glyph: it runs from its start to its end, and
/// follows the end when the trace moves it.
/// </summary>
public class CometeAnimator : MonoBehaviour
{
    private Vector3 _start;
    private Vector3 _end;

    public void InitPosition(Vector3 end, Vector3 start)
    {
        _start = start;
        _end = end;
        UpdatePosition();
    }

    public void AttachPosition(Vector3 end)
    {
        _end = end;
        UpdatePosition();
    }

    public void UpdatePosition()
    {
        transform.position = _start;
        transform.localScale = new Vector3(Vector3.Distance(_start, _end), 1f, 1f);
    }
}
