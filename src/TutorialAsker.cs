/*
 * Static helpers that start tutorials and report their progress, all through
 * GameManager.instance.tutorialTriggers. The parameterless LaunchTutorial walks the trigger list
 * and instantiates the first tutorial that is both available and passes its terms.
 * LaunchTutorialDelay runs that same search after a wait, through a coroutine hosted on
 * GameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class TutorialAsker
{
    /// <summary>
    /// At most one tutorial starts per call, because the loop breaks after the first match, so list
    /// order sets priority.
    /// </summary>
    public static void LaunchTutorial()
    {
        foreach (TutorialTrigger t in GameManager.instance.tutorialTriggers.list)
        {
            if (GameManager.instance.tutorialTriggers.IsTutorialAvailable(t.id) && GameManager.instance.tutorialTriggers.CheckTerms(t.id))
            {
                GameObject tutorial = Object.Instantiate<GameObject>(GameManager.instance.tutorialTriggers.GetFromId(t.id).Tutorial);
                tutorial.GetComponent<TutorialObject>().tutorialId = t.id;
                break;
            }
        }
    }

    public static void LaunchTutorialDelay(float delay)
    {
        GameManager.instance.StartCoroutine(LaunchDelay(delay));
    }

    static IEnumerator LaunchDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        LaunchTutorial();
    }

    /// <summary>
    /// Skips the terms check, so only availability is needed.
    /// </summary>
    public static void LaunchTutorial(int tutorialID)
    {
        if (GameManager.instance.tutorialTriggers.IsTutorialAvailable(tutorialID))
        {
            GameObject tutorial = Object.Instantiate<GameObject>(GameManager.instance.tutorialTriggers.GetFromId(tutorialID).Tutorial);
            tutorial.GetComponent<TutorialObject>().tutorialId = tutorialID;
        }
    }

    public static bool IsTutorialFinish(int ID)
    {
        return GameManager.instance.tutorialTriggers.list.Exists(t => t.id == ID && t.Finished);
    }

    /// <summary>
    /// A null or empty trigger list counts as finished.
    /// </summary>
    public static bool IsLastTutorialFinish()
    {
        List<TutorialTrigger> triggers = GameManager.instance.tutorialTriggers.list;
        if (triggers == null)
            return true;
        if (triggers.Count <= 0)
            return true;
        return Extension.GetLast<TutorialTrigger>(triggers).Finished;
    }
}
