using UnityEngine;

/// <summary>
/// A symbol shown on a scroll: it plays how the symbol fared ("Win", "Lose", "Draw").
/// </summary>
public class SymbolAnimation : MonoBehaviour
{
    public Animator animator;

    public void Play(string result)
    {
        animator.SetTrigger(result);
    }
}
