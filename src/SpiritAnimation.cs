/*
 * Describes how a spirit action is animated. SpiritAnimation lists animation types, cycles,
 * speeds, loop flags and particle lists. ParticleAnimationList groups ParticleAnimation entries.
 * Each entry names a particle resource that is loaded on first access and cached. CleanUp walks
 * down through the lists and clears those caches, so the next read loads the resource again.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpiritAnimation : BaseC
{
    /// <summary>
    /// The numbers do not follow declaration order: AtkOk to EqNok are 0 to 5, Ko is 6, the JinRai
    /// values are 7 to 10, Wait is 11, and Tap to Revive are 12 to 15.
    /// </summary>
    public enum Actions
    {
        AtkOk,
        AtkNok,
        Def,
        Hurt,
        EqOk,
        EqNok,
        JinRaiAtk = 7,
        JinRaiDef = 8,
        JinRaiMag = 9,
        JinRaiClass = 10,
        Ko = 6,
        Wait = 11,
        Tap,
        Hammer,
        Shield,
        Revive,
    }
    /// <summary>
    /// Values are implicit, 0 to 21, so inserting a member shifts every later number that has been
    /// stored as an int.
    /// </summary>
    public enum Animations
    {
        Atk,
        Def,
        Hurt,
        SuperHurt,
        JinRaiAtk,
        JinRaiMag,
        CorpToCorp,
        Dash,
        DashBack,
        Run,
        Chain,
        Idle,
        Ko,
        Boost,
        Revive,
        JinRaiDef,
        Custom,
        HammerJump,
        Shield,
        JinRaiMagBad,
        HammerDash,
        Hammer
    }
    public List<Animations> animationsType;
    public bool isInvocation;
    public Actions action;
    public List<int> cycles;
    public List<float> speeds;
    public List<ParticleAnimationList> particles;
    public int animationsCount;
    public List<bool> infiniteLoop;
    public bool needMove;

    public void CleanUp()
    {
        // particles must be non-null, and so must each of its entries.
        for (int i = 0; i < particles.Count; ++i)
        {
            particles[i].CleanUp();
        }
    }
}

[System.Serializable]
public class ParticleAnimationList
{
    public List<ParticleAnimation> particleList;

    public ParticleAnimationList( int length )
    {
        this.particleList = new List<ParticleAnimation>();

        // A length of 0 leaves an empty list.
        for (int i = 0; i < length; ++i)
        {
            this.particleList.Add( new ParticleAnimation() );
        }
    }
    public void CleanUp()
    {
        for (int i = 0; i < this.particleList.Count; ++i)
        {
            if ( this.particleList[i] != null )
            {
                this.particleList[i].Particle = null;
            }
        }
    }
}

[System.Serializable]
public class ParticleAnimation
{
    public string particle;
    /// <summary>
    /// Being non-public without SerializeField, Unity does not serialize this cache.
    /// </summary>
    GameObject _particle;
    public bool denyBone;
    public string bone;
    public bool attached;
    public int boneSelectorId;
    public int keyEvent;
    public Vector3 position = Vector3.zero;

    public GameObject Particle
    {
        get
        {
            // Loads on first access or after being cleared; a destroyed Unity object also compares
            // equal to null, so it is reloaded as well.
            if ( _particle == null )
            {
                _particle = Resources.Load<GameObject>( particle );
            }

            return _particle;
        }
        set
        {
            _particle = value;
        }
    }

    public ParticleAnimation Clone()
    {
        // A shallow copy: the cached GameObject reference is shared, and position is copied as a
        // value.
        return base.MemberwiseClone() as ParticleAnimation;
    }

    public override bool Equals( object obj )
    {
        // obj must be a non-null ParticleAnimation for the cast and the field reads to work;
        // comparing Particle goes through the getter and may load both resources.
        var anim = (ParticleAnimation)obj;
        return (
            particle == anim.particle &&
            bone == anim.bone &&
            attached == anim.attached &&
            denyBone == anim.denyBone &&
            boneSelectorId == anim.boneSelectorId &&
            keyEvent == anim.keyEvent &&
            position == anim.position &&
            Particle == anim.Particle
            );
    }

    public override int GetHashCode()
    {
        return 0;
    }
}
