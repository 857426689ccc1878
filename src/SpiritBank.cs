/*
 * Looks up spirit data for a network user in GameManager's lists. It exposes itself through a
 * static instance that is set in Awake and cleared in OnDestroy only while this component is still
 * the instance.
 */
using UnityEngine;
using Spine;

public class SpiritBank : MonoBehaviour
{
    /// <summary>
    /// <para>The static instance of the class</para>
    /// </summary>
    public static SpiritBank instance;

    public SpiritBank() { }

    /// <summary>
    /// <para>Used to save the only instance of this component</para>
    /// </summary>
    public void Awake()
    {
        instance = this;
    }

    public UserSpirit GetUserSpirit(UserNetwork user)
    {
        return GameManager.instance.userSpirits.list.Find(s => s.spiritId == user.spiritId);
    }

    /// <summary>
    /// Uses -1 when the user owns no spirit with that ID. For example, an owned spirit 7 queries
    /// the catalogue with 7, and an unowned one queries it with -1.
    /// </summary>
    public Spirit GetSpirit(UserNetwork user)
    {
        UserSpirit userSpirit = GameManager.instance.userSpirits.list.Find(s => s.spiritId == user.spiritId);

        int spiritId = -1;

        if (userSpirit != null)
        {
            spiritId = userSpirit.spiritId;
        }
        return GameManager.instance.spirits.GetFromId(spiritId);
    }

    /// <summary>
    /// Returns a new array copied from the whole codex list.
    /// </summary>
    public UserJinRai[] GetUserJinRai(UserNetwork user)
    {
        return GameManager.instance.JinraisCodex.list.ToArray();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
