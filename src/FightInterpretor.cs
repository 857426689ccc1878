using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays each player's side of a symbol fight on the fight scene and tells the FightSystem when
/// it is over (animationTime seconds).
/// </summary>
public class FightInterpretor : MonoBehaviour
{
    public static FightInterpretor instance;

    public float animationTime = 1.5f;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void SendFightSymbol(SymbolFight fight, Player player, Action animationEnded, float successReact, int categoryReact)
    {
        StartCoroutine(PlayFight(animationEnded));
    }

    private IEnumerator PlayFight(Action animationEnded)
    {
        yield return new WaitForSeconds(animationTime);
        if (animationEnded != null)
        {
            animationEnded();
        }
    }
}
