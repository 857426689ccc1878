/*
 * When the animator enters this state, it destroys player one's speed line in the fight UI and
 * shows player two's. When it leaves the state, it destroys player two's line.
 */
using UnityEngine;

public class BehaviourSecondPerchemin : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(FightSystemUI.instance.speedLigneP1.gameObject);
        FightSystemUI.instance.speedLigneP2.gameObject.SetActive(true);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(FightSystemUI.instance.speedLigneP2.gameObject);
    }
}
