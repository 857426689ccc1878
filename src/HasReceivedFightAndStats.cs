using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("UJKP")]
public class HasReceivedFightAndStats : Conditional
{

    [Tooltip("The name of the event to receive")]
    public SharedString eventName = string.Empty;
    [Tooltip("Optionally store the first sent argument")]
    [SharedRequired]
    public SharedVariable storedFightAndStats;

    // True if the event has been received
    private bool eventReceived = false;

    public override void OnAwake()
    {//Register to an event specified by the user
        // Registered once at awake, so changing eventName later has no effect. It must match the
        // name BaseBot sends, "ReceiveSymbolFightAndStats".
        Owner.RegisterEvent<SymFightStatsNetwork>(eventName.Value, ReceivedEvent);
    }

    public override TaskStatus OnUpdate()
    {
        return eventReceived ? TaskStatus.Success : TaskStatus.Failure;
    }

    // Reset the variables
    public override void OnEnd()
    {
        // An event that arrived during one run does not count for the next run.
        eventReceived = false;
    }

    // Received the event
    private void ReceivedEvent()
    {
        eventReceived = true;
    }

    // Received the event and extract parameter
    private void ReceivedEvent(SymFightStatsNetwork arg1)
    {
        ReceivedEvent();
        if (storedFightAndStats != null && !storedFightAndStats.IsNone)
        {//Store the argument
            storedFightAndStats.SetValue(new IAFight(arg1));
        }
    }

    // Queued events are safe to unregister - OnEnd can be called after the GameObject has been disabled
    public override void OnBehaviorComplete()
    {
        // Unregisters with the same name and handler used in OnAwake.
        Owner.UnregisterEvent<SymFightStatsNetwork>(eventName.Value, ReceivedEvent);
        eventReceived = false;
    }

    // Reset the public variables
    public override void OnReset()
    {
        eventName = string.Empty;
    }
}
