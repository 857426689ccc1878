using UnityEngine;

/// <summary>
/// The spirit object of a fighter on the fight scene.
/// </summary>
public class Fighterz : MonoBehaviour
{
    /// <summary>
    /// Binds this object to its fighter in FighterManager.
    /// </summary>
    public void Init(Player player, FightSystem fightSystem)
    {
        FighterManager.instance.InitFighterGo(this, player);
    }

    public void Display(bool display)
    {
        GetComponent<MeshRenderer>().enabled = display;
    }

    /// <summary>
    /// Back on its feet after a KO (boss event continue).
    /// </summary>
    public void Revive()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("Revive");
        }
    }
}
