using UnityEngine;

/// <summary>
/// The game's credits on the profile screen: hidden when the profile opens, rolled on demand.
/// </summary>
public class UserProfileCredits : MonoBehaviour
{
    public GameObject panel;
    public Animator animator;

    public void Init()
    {
        panel.SetActive(false);
    }

    public void StartCredits()
    {
        panel.SetActive(true);
        animator.SetTrigger("Start");
    }
}
