/*
 * Holds the TutorialTrigger list as a MultiItemSO and offers lookups by id and name plus setters
 * for the finished and current flags. Add gives each item a fresh id from GetUnicId before storing
 * it. SetFinished can also append the id to the player's doneTutorials and commit the profile to
 * the server.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TutorialTriggers : MultiItemSO
{
    public List<TutorialTrigger> list = new List<TutorialTrigger>();

    public override void Add(BaseC item)
    {
        item.id = GetUnicId<TutorialTrigger>(list);
        list.Add((TutorialTrigger)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((TutorialTrigger)item);
    }

    public bool IsTutorialfinished(int id)
    {
        return list.Find(t=>t.id == id).Finished;
    }

    public bool IsTutorialCurrent(int id)
    {
        return list.Find(t => t.id == id).current;
    }

    /// <summary>
    /// True exactly when a trigger with this id exists and is neither finished nor current; an
    /// unknown id gives false.
    /// </summary>
    public bool IsTutorialAvailable(int id)
    {
        TutorialTrigger t = list.Find(f => f.id == id && !f.Finished && !f.current);
        if (t != null)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main Menu" && t.canRestartOnMap == true)
            {
                return true;
            }
        }
        return (t != null);
    }

    public bool CheckTerms(int id)
    {
        TutorialTrigger t = GetFromId(id);
        return t.CheckTerms();
    }

    /// <summary>
    /// The id is appended with no duplicate check, so finishing the same tutorial twice adds it
    /// twice to doneTutorials. The array overload commits once for each id.
    /// </summary>
    public void SetFinished(int id, bool sendToServer = true)
    {
        list.Find(t => t.id == id).Finished = true;
        if (sendToServer)
        {
            List<int> doneTutorials = GameManager.instance.playerProfil.user.doneTutorials.ToList();
            doneTutorials.Add(id);
            GameManager.instance.playerProfil.user.doneTutorials = doneTutorials.ToArray();
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[1], false }, null, null, true);
        }
    }

    public void SetCurrent(int id, bool isCurrent = true)
    {
        list.Find(t => t.id == id).current = isCurrent;
    }

    public void SetFinished(int[] id)
    {
        for (int a = 0; a < id.Length; a++)
        {
            SetFinished(id[a]);
        }
    }

    /// <summary>
    /// With currentOnly true, only current flags are cleared; otherwise finished flags are cleared
    /// as well.
    /// </summary>
    public void Reset(bool currentOnly)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (!currentOnly)
                list[i].Finished = false;
            list[i].current = false;
        }
    }

    public TutorialTrigger GetFromId(int id)
    {
        return list.Find(t => t.id == id);
    }

    /// <summary>
    /// An unknown name returns false rather than failing.
    /// </summary>
    public bool IsFinshied(string name)
    {
        TutorialTrigger t = list.Find(f => f.name == name);
        if (t != null)
        {
            return t.Finished;
        }
        return false;
    }

    public TutorialTrigger GetFromName(string name)
    {
        return list.Find(t => t.name == name);
    }
}
