/*
 * Pre-builds particle effect objects for spirit animations and hands them out at run time.
 * SetPrefabs runs as a coroutine and files each animation's particles into a per-action list of
 * PolledParticle entries. It creates inactive copies parked at (1000, 1000, 0) one frame at a
 * time, pools each new projectile's shock effect by object name, and sets isReady when done.
 * GetObject and GetProjectileImpact then return an inactive copy, or clone another when all are
 * active. The four Jinrai actions share three lists: at load the first empty list is taken, and at
 * run time the list is chosen by the player's last chosen symbol.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class ObjectPooler : MonoBehaviour
{
    /// <summary>
    /// One pooled effect: a clone of the animation settings, used as the lookup key, and its
    /// copies. It also holds the world position and euler rotation to give new clones, where a zero
    /// vector means nothing is applied.
    /// </summary>
    public class PolledParticle
    {
        public ParticleAnimation particleAnim = new ParticleAnimation();
        public List<GameObject> instantiedObjects = new List<GameObject>();
        public Vector3 originalPosition = Vector3.zero;
        public Vector3 originalRotation = Vector3.zero;
    }

    /// <summary>
    /// Becomes true only after SetPrefabs has processed every animation.
    /// </summary>
    public bool isReady = false;

    /// <summary>
    /// Keyed by the name of the instantiated projectile object; each list holds that projectile's
    /// shock effect copies.
    /// </summary>
    public Dictionary<string, List<GameObject>> projectileImpacts = new Dictionary<string, List<GameObject>>();

    public List<PolledParticle> atkOk = new List<PolledParticle>();
    public List<PolledParticle> atknOk = new List<PolledParticle>();
    public List<PolledParticle> eqOk = new List<PolledParticle>();
    public List<PolledParticle> eqNok = new List<PolledParticle>();
    public List<PolledParticle> jinRai1 = new List<PolledParticle>();
    public List<PolledParticle> jinRai2 = new List<PolledParticle>();
    public List<PolledParticle> jinRai3 = new List<PolledParticle>();
    public List<PolledParticle> hurt = new List<PolledParticle>();
    public List<PolledParticle> def = new List<PolledParticle>();
    public List<PolledParticle> ko = new List<PolledParticle>();
    public List<PolledParticle> hammer = new List<PolledParticle>();
    public List<PolledParticle> shield = new List<PolledParticle>();

    public IEnumerator SetPrefabs(SpiritAnimation[] animations)
    {
        for (int i = 0; i < animations.Length; i++)
        {
            // Actions with no case, and a Jinrai action when all three Jinrai lists are filled,
            // keep this local list. Their entries and copies are still built but are not stored in
            // any pool.
            List<PolledParticle> polled = new List<PolledParticle>();
            // Defaults to one copy per particle; Def and Hurt get three.
            int instanceCount = 1;

            #region polled selection

            switch (animations[i].action)
            {
                case SpiritAnimation.Actions.AtkOk:
                    polled = atkOk;
                    instanceCount = 1;
                    break;
                case SpiritAnimation.Actions.Hammer:
                    polled = hammer;
                    instanceCount = 1;
                    break;
                case SpiritAnimation.Actions.Shield:
                    polled = shield;
                    instanceCount = 1;
                    break;
                case SpiritAnimation.Actions.AtkNok:
                    polled = atknOk;
                    instanceCount = 1;
                    break;
                case SpiritAnimation.Actions.Def:
                    polled = def;
                    instanceCount = 3;
                    break;
                case SpiritAnimation.Actions.Hurt:
                    polled = hurt;
                    instanceCount = 3;
                    break;
                case SpiritAnimation.Actions.EqOk:
                    polled = eqOk;
                    instanceCount = 1;
                    break;
                case SpiritAnimation.Actions.EqNok:
                    polled = eqNok;
                    instanceCount = 1;
                    break;
                case SpiritAnimation.Actions.JinRaiAtk:
                    // The first Jinrai animation loaded fills jinRai1 whatever its action, the
                    // next jinRai2, and so on. A null placeholder also counts, since it makes the
                    // list non-empty.
                    if (jinRai1.Count == 0) polled = jinRai1;
                    else if (jinRai2.Count == 0) polled = jinRai2;
                    else if (jinRai3.Count == 0) polled = jinRai3;
                    else
                    {
                        instanceCount = 1;
                    }
                    break;
                case SpiritAnimation.Actions.JinRaiDef:
                    if (jinRai1.Count == 0) polled = jinRai1;
                    else if (jinRai2.Count == 0) polled = jinRai2;
                    else if (jinRai3.Count == 0) polled = jinRai3;
                    else
                    {
                        instanceCount = 1;
                    }
                    break;
                case SpiritAnimation.Actions.JinRaiMag:
                    if (jinRai1.Count == 0) polled = jinRai1;
                    else if (jinRai2.Count == 0) polled = jinRai2;
                    else if (jinRai3.Count == 0) polled = jinRai3;
                    else
                    {
                        instanceCount = 1;
                    }
                    break;
                case SpiritAnimation.Actions.JinRaiClass:
                    if (jinRai1.Count == 0) polled = jinRai1;
                    else if (jinRai2.Count == 0) polled = jinRai2;
                    else if (jinRai3.Count == 0) polled = jinRai3;
                    else
                    {
                        instanceCount = 1;
                    }
                    break;
                case SpiritAnimation.Actions.Ko:
                    polled = ko;
                    instanceCount = 1;
                    break;
                default:
                    break;
            }
            #endregion

            // if there is particles to instantiate
            if (animations[i].particles != null)
            {
                List<GameObject> particleObjects = null;

                Projectile projTemp = null;
                Vector3 localOriginalPosition = Vector3.zero;
                Vector3 localOriginalRotation = Vector3.zero;

                for (int o = 0; o < animations[i].particles.Count; o++)
                {
                    for (int j = 0; j < animations[i].particles[o].particleList.Count; j++)
                    {
                        // Waits for the nested routine, whose callback sets particleObjects before
                        // the lines below read it. A null particle yields a list of nulls of the
                        // same length.
                        yield return InstantiateObjectArray(instanceCount, animations[i].particles[o].particleList[j].Particle, array => { particleObjects = array.ToList(); });

                        // For bone-free particles, the prefab's world position is stored so
                        // GetObject can put later clones back there; otherwise zero means the
                        // position is left as is.
                        if (animations[i].particles[o].particleList[j].denyBone && animations[i].particles[o].particleList[j].Particle != null)
                        {
                                localOriginalPosition = animations[i].particles[o].particleList[j].Particle.transform.position;
                        }
                        else
                        {
                            localOriginalPosition = Vector3.zero;
                            localOriginalRotation = Vector3.zero;
                        }

                        // A nonzero prefab rotation is stored for the same reason; zero means the
                        // rotation is left as is.
                        if (animations[i].particles[o].particleList[j].Particle != null && animations[i].particles[o].particleList[j].Particle.transform.eulerAngles != Vector3.zero)
                        {
                            localOriginalRotation = animations[i].particles[o].particleList[j].Particle.transform.eulerAngles;
                        }
                        else
                        {
                            localOriginalRotation = Vector3.zero;
                        }

                        for (int k = 0; k < particleObjects.Count; k++)
                        {
                            // Skips null copies and names already pooled. Copies of one prefab
                            // share a name, so each projectile's impacts are created once even
                            // when several copies exist.
                            if (particleObjects[k] != null && !projectileImpacts.ContainsKey(particleObjects[k].name))
                            {
                                projTemp = particleObjects[k].GetComponent<Projectile>();

                                if (projTemp != null && projTemp.particleShock != null)
                                {
                                    GameObject[] projObjectTemp = null;
                                    yield return InstantiateObjectArray(instanceCount, projTemp.particleShock, array => { projObjectTemp = array; });
                                    if (projObjectTemp != null)
                                    {
                                        projectileImpacts.Add(projTemp.name, projObjectTemp.ToList());
                                    }
                                }
                            }
                        }

                        // GetObject finds this entry by comparing its request against the stored
                        // clone with Equals.
                        polled.Add(new PolledParticle() { particleAnim = animations[i].particles[o].particleList[j].Clone(), instantiedObjects =  particleObjects, originalPosition = localOriginalPosition, originalRotation = localOriginalRotation});
                    }
                }
            }
            else
            {
                // Adds a null entry for an animation without particles, which also marks a Jinrai
                // list as taken.
                polled.Add(null);
            }
        }

        isReady = true;
        yield return null;
    }

    /// <summary>
    /// Creates count inactive copies at the park position, yielding once per copy so loading is
    /// spread over frames. With a null prefab it hands back an array of count nulls without
    /// waiting. The callback delivers the array before the final yield.
    /// </summary>
    private IEnumerator InstantiateObjectArray(int count, GameObject obj, Action<GameObject[]> copyFunction)
    {
        GameObject[] objectArray = new GameObject[count];
        if (obj != null)
        {
            for (int i = 0; i < count; i++)
            {
                objectArray[i] = Instantiate(obj, new Vector3(1000, 1000, 0), Quaternion.identity) as GameObject;
                objectArray[i].SetActive(false);

                var Tagger = objectArray[i].GetComponent<TextureMemoryTagger>();
                if (Tagger != null)
                {
                    Tagger.TagTextures();
                }

                yield return new WaitForEndOfFrame();
            }
        }

        copyFunction(objectArray);
        yield return null;
    }

    public GameObject GetObject(SpiritAnimation.Actions action, ParticleAnimation animation, Player player)
    {
        // An action with no case leaves this empty list, so the lookup below finds nothing and the
        // method ends in the catch.
        List<PolledParticle> polled = new List<PolledParticle>();

        #region polled selection

        switch (action)
        {
            case SpiritAnimation.Actions.AtkOk:
                polled = atkOk;
                break;
            case SpiritAnimation.Actions.Hammer:
                polled = hammer;
                break;
            case SpiritAnimation.Actions.Shield:
                polled = shield;
                break;
            case SpiritAnimation.Actions.AtkNok:
                polled = atknOk;
                break;
            case SpiritAnimation.Actions.Def:
                polled = def;
                break;
            case SpiritAnimation.Actions.Hurt:
                polled = hurt;
                break;
            case SpiritAnimation.Actions.EqOk:
                polled = eqOk;
                break;
            case SpiritAnimation.Actions.EqNok:
                polled = eqNok;
                break;
            case SpiritAnimation.Actions.JinRaiAtk:
                // The Jinrai list is picked by the player's last chosen symbol and is null for any
                // other symbol, which the lookup then fails on inside the try.
                polled = GetJinraiPolled(player);
                break;
            case SpiritAnimation.Actions.JinRaiDef:
                polled = GetJinraiPolled(player);
                break;
            case SpiritAnimation.Actions.JinRaiMag:
                polled = GetJinraiPolled(player);
                break;
            case SpiritAnimation.Actions.JinRaiClass:
                polled = GetJinraiPolled(player);
                break;
            case SpiritAnimation.Actions.Ko:
                polled = ko;
                break;
            default:
                break;
        }

        #endregion

        try
        {
            // A missing entry, a null list or a null placeholder entry makes the next lines throw.
            // The catch logs the action and player, and the method returns null.
            PolledParticle polledParticle = polled.Find(p => p.particleAnim.Equals(animation));
            List<GameObject> objects = polledParticle.instantiedObjects;
            // A copy counts as free while it is inactive in the hierarchy, so callers give it back
            // by deactivating it.
            for(int i = 0; i < objects.Count; i++)
            {
                if (objects[i] != null && !objects[i].activeInHierarchy)
                {
                    return objects[i];
                }
            }

            // Every copy is in use, so the last one is cloned, copying its current active state
            // and transform. An empty list or a null last copy throws into the catch.
            objects.Add(Instantiate(objects[objects.Count - 1], new Vector3(1000, 1000, 0), Quaternion.identity) as GameObject);

            // The clone takes the position and rotation of a copy in use, so the stored prefab
            // position and rotation are reapplied when they were recorded.
            if(polledParticle.originalPosition != Vector3.zero)
            {
                objects[objects.Count - 1].transform.position = polledParticle.originalPosition;
            }
            if(polledParticle.originalRotation != Vector3.zero)
            {
                objects[objects.Count - 1].transform.eulerAngles = polledParticle.originalRotation;
            }

            return objects[objects.Count - 1];

        }
        catch (Exception e)
        {
            Debug.LogError("Failed to find Animation Object of " + action + " for " + player + ". Reason = " + e.Message + "\n" + e.StackTrace);
        }

        return null;
    }

    /// <summary>
    /// Returns a free impact copy for the given pooled name, throwing NotExistException for a name
    /// that was never pooled.
    /// </summary>
    public GameObject GetProjectileImpact(string projectileScriptName)
    {
        List<GameObject> gameObjects;
        projectileImpacts.TryGetValue(projectileScriptName, out gameObjects);
        
        if(gameObjects == null)
        {
            throw new NotExistException();
        }

        for(int i = 0; i < gameObjects.Count; i++)
        {
            if (!gameObjects[i].activeInHierarchy)
            {
                return gameObjects[i];
            }
        }

        // gameObjects is the same list stored in the dictionary, so after the Add its last element
        // is the new clone. That clone is copied from an active object and comes back active.
        projectileImpacts[projectileScriptName].Add(Instantiate(gameObjects[gameObjects.Count - 1], new Vector3(1000, 1000, 0), Quaternion.identity) as GameObject);
        return gameObjects[gameObjects.Count - 1];
    }

    /// <summary>
    /// Maps Rock, Paper and Scissors to jinRai1, jinRai2 and jinRai3 from the given player's last
    /// choice, using the Player1 value for Player1 and the Player2 value otherwise.
    /// </summary>
    private List<PolledParticle> GetJinraiPolled(Player player)
    {
        Symbol.SymbolType lastChoosenJinrai;
        lastChoosenJinrai = player == Player.Player1 ? FightSystem.instance.LastChoosenJinraiP1 : FightSystem.instance.LastChoosenJinraiP2;

        switch (lastChoosenJinrai)
        {
            case Symbol.SymbolType.Rock:
                return jinRai1;
            case Symbol.SymbolType.Paper:
                return jinRai2;
            case Symbol.SymbolType.Scissors:
                return jinRai3;
            default:
                return null;
        }
    }

    /// <summary>
    /// Drops the pool's references to its entries and lists; the pooled GameObjects are not passed
    /// to Destroy here.
    /// </summary>
    private void OnDestroy()
    {
        #region Destroy particles
        for (int i = 0; i < atkOk.Count; i++)
        {
            atkOk[i] = null;
        }
        atkOk.Clear();

        for (int i = 0; i < atknOk.Count; i++)
        {
            atknOk[i] = null;
        }
        atknOk.Clear();

        for (int i = 0; i < eqOk.Count; i++)
        {
            eqOk[i] = null;
        }
        eqOk.Clear();

        for (int i = 0; i < eqNok.Count; i++)
        {
            eqNok[i] = null;
        }
        eqNok.Clear();

        for (int i = 0; i < jinRai1.Count; i++)
        {
            jinRai1[i] = null;
        }
        jinRai1.Clear();

        for (int i = 0; i < jinRai2.Count; i++)
        {
            jinRai2[i] = null;
        }
        jinRai2.Clear();

        for (int i = 0; i < jinRai3.Count; i++)
        {
            jinRai3[i] = null;
        }
        jinRai3.Clear();

        for (int i = 0; i < hurt.Count; i++)
        {
            hurt[i] = null;
        }
        hurt.Clear();

        for (int i = 0; i < def.Count; i++)
        {
            def[i] = null;
        }
        def.Clear();

        for (int i = 0; i < ko.Count; i++)
        {
            ko[i] = null;
        }
        ko.Clear();

        for (int i = 0; i < hammer.Count; i++)
        {
            hammer[i] = null;
        }
        hammer.Clear();

        for (int i = 0; i < shield.Count; i++)
        {
            shield[i] = null;
        }
        shield.Clear();
        #endregion

        #region Destroy projectiles impacts
        // Impact lists are emptied the same way before the dictionary itself is cleared.
        foreach (KeyValuePair<string, List<GameObject>> keyValuePair in projectileImpacts)
        {
            for (int i = 0; i < keyValuePair.Value.Count; i++)
            {
                keyValuePair.Value[i] = null;
            }
            keyValuePair.Value.Clear();
        }
        projectileImpacts.Clear();
        #endregion
    }
}
