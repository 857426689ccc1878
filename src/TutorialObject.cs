using UnityEngine;

/// <summary>
/// Marks a started tutorial object with the trigger it was started for; the trigger counts as
/// current from then on.
/// </summary>
public class TutorialObject : MonoBehaviour
{
    public int tutorialId;

    private void Start()
    {
        GameManager.instance.tutorialTriggers.SetCurrent(tutorialId);
    }
}
