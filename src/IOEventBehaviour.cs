using UnityEngine;

/// <summary>
/// On an animator state, reports its entry and exit under actionName to the OnIOEvent
/// listeners.
/// </summary>
public class IOEventBehaviour : StateMachineBehaviour
{
    public delegate void IOEventHandler(StateBehaviour state, string actionName);

    public static event IOEventHandler OnIOEvent;

    public string actionName;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Raise(StateBehaviour.Enter);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Raise(StateBehaviour.Exit);
    }

    private void Raise(StateBehaviour state)
    {
        if (OnIOEvent != null)
        {
            OnIOEvent(state, actionName);
        }
    }
}
