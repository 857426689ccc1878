/*
 * Each property loads a sprite from ArenaPlanes/<name>/Arena, Foreground or Background on every
 * access, with no caching.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaPlanes : BaseC
{
    public Sprite Arena { get { return GetObject<Sprite>("ArenaPlanes", name, "Arena"); } }

    public Sprite Foreground { get { return GetObject<Sprite>("ArenaPlanes", name, "Foreground"); } }

    public Sprite Background { get { return GetObject<Sprite>("ArenaPlanes", name, "Background"); } }
}
