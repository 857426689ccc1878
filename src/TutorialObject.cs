using UnityEngine;

/// <summary>
/// Marks a started tutorial object with the trigger it was started for; the trigger counts as
/// current from the moment it is given, while the object lives.
/// </summary>
public class TutorialObject : MonoBehaviour
{
    private int _tutorialId;

    public int tutorialId
    {
        get { return _tutorialId; }
        set
        {
            _tutorialId = value;
            GameManager.instance.tutorialTriggers.SetCurrent(value);
        }
    }

    /// <summary>
    /// A tutorial left before its end (its object gone with its scene) is no longer current, so
    /// its trigger may start it again.
    /// </summary>
    private void OnDestroy()
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.tutorialTriggers.SetCurrent(_tutorialId, false);
        }
    }
}
