/*
 * Serializable pairing of an index with a particle GameObject.
 */
using UnityEngine;

[System.Serializable]
public class PercheminParticle : BaseC
{
    public int index;
    public GameObject Particles = null;
}
