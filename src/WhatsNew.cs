using System;
using UnityEngine;

/// <summary>
/// One news shown on opening the game, until its end date; its picture is loaded from path.
/// </summary>
[Serializable]
public class WhatsNew : BaseC
{
    public string description;
    public DateTime endDate;

    [NonSerialized]
    private Texture2D _texture;

    public Texture2D texture
    {
        get
        {
            if (_texture == null)
                _texture = GetPathObject<Texture2D>();

            return _texture;
        }
    }
}
