/*
 * Skin entry exposing sprites and particle prefabs, each fetched anew on every property read with
 * nothing cached. The first seven properties build a path from the class name, this skin's Name
 * and a fixed asset name. The rest pass GetObject a bare key, the same style of lookup
 * HandicapSkin tries first for its icon.
 */
using UnityEngine;
using System;

[System.Serializable]
public class JinRaiSkin : BaseC
{
    public int jinraiTypeId;

    /// <summary>
    /// StartBgPair and StartBgImpair differ only in the asset suffix; picking one is left to the
    /// code that reads them.
    /// </summary>
    public Sprite StartBgPair
    {
        get
        {
            // Example: for a skin whose Name is X, the path is JinRaiSkin/X/startBgPair; the same
            // pattern holds down to EndCartouche.
            return GetPathObject<Sprite>(typeof(JinRaiSkin).Name + "/" + Name + "/startBgPair");
        }
    }

    public Sprite StartBgImpair
    {
        get
        {
            return GetPathObject<Sprite>(typeof(JinRaiSkin).Name + "/" + Name + "/startBgImpair");
        }
    }

    public Sprite MiddleBg
    {
        get
        {
            return GetPathObject<Sprite>(typeof(JinRaiSkin).Name + "/" + Name + "/middleBg");
        }
    }

    public Sprite EndBg
    {
        get
        {
            return GetPathObject<Sprite>(typeof(JinRaiSkin).Name + "/" + Name + "/endBg");
        }
    }

    public Sprite FirstCartouche
    {
        get
        {
            return GetPathObject<Sprite>(typeof(JinRaiSkin).Name + "/" + Name + "/firstCartouche");
        }
    }

    public Sprite MiddleCartouche
    {
        get
        {
            return GetPathObject<Sprite>(typeof(JinRaiSkin).Name + "/" + Name + "/middleCartouche");
        }
    }

    public Sprite EndCartouche
    {
        get
        {
            return GetPathObject<Sprite>(typeof(JinRaiSkin).Name + "/" + Name + "/endCartouche");
        }
    }

    /// <summary>
    /// From here on, the key holds no class name and no Name, only the asset name.
    /// </summary>
    public Sprite SlotPref
    {
        get
        {
            return GetObject<Sprite>("slotPref");
        }
    }

    public Sprite MiniStartOdd
    {
        get
        {
            return GetObject<Sprite>("miniStartOdd");
        }
    }

    public Sprite MiniStartEvenL
    {
        get
        {
            return GetObject<Sprite>("miniStartEvenL");
        }
    }

    public Sprite MiniStartEvenR
    {
        get
        {
            return GetObject<Sprite>("miniStartEvenR");
        }
    }

    public Sprite MiniMiddleL
    {
        get
        {
            return GetObject<Sprite>("miniMiddleL");
        }
    }

    public Sprite MiniMiddleR
    {
        get
        {
            return GetObject<Sprite>("miniMiddleR");
        }
    }

    public Sprite MiniEndL
    {
        get
        {
            return GetObject<Sprite>("miniEndL");
        }
    }

    public Sprite MiniEndR
    {
        get
        {
            return GetObject<Sprite>("miniEndR");
        }
    }

    /// <summary>
    /// Particle and ParticleP2 return GameObjects, not Sprites, under the keys particle and
    /// particleP2.
    /// </summary>
    public GameObject Particle
    {
        get
        {
            return GetObject<GameObject>("particle");
        }
    }

    public GameObject ParticleP2
    {
        get
        {
            return GetObject<GameObject>("particleP2");
        }
    }
}
