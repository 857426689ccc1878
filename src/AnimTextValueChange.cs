using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number in a Text that counts up or down to its new value over duration seconds.
/// </summary>
public class AnimTextValueChange : MonoBehaviour
{
    public Text text;
    public float duration = 0.5f;

    private int _value;
    private bool _read;

    public void Add(int amount)
    {
        ChangeTo(Value + amount);
    }

    public void Remove(int amount)
    {
        ChangeTo(Value - amount);
    }

    /// <summary>
    /// The value shown at first is the one written in the Text.
    /// </summary>
    private int Value
    {
        get
        {
            if (!_read)
            {
                int.TryParse(text.text.Replace(" ", string.Empty), out _value);
                _read = true;
            }
            return _value;
        }
    }

    private void ChangeTo(int value)
    {
        int from = Value;
        _value = value;
        StopAllCoroutines();
        StartCoroutine(Animate(from, value));
    }

    private IEnumerator Animate(int from, int to)
    {
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            text.text = Mathf.RoundToInt(Mathf.Lerp(from, to, t / duration)).ToSpaceString();
            yield return null;
        }
        text.text = to.ToSpaceString();
    }
}
