/// <summary>
/// State machine base holding an event id: SwitchToState calls StateExit on the current state,
/// stores the new one, then calls StateEnter; the first exit sees None.
/// </summary>
public abstract class BaseBERule
{
    public enum State
    {
        None,
        Start,
        Fight,
        End
    }

    protected State _currentState;

    protected int _eventId;

    public BaseBERule(int eventId)
    {
        _currentState = State.None;
        _eventId = eventId;
    }

    public void SwitchToState(State state)
    {
        StateExit(_currentState);

        _currentState = state;

        StateEnter(_currentState);
    }

    protected abstract void StateEnter(State state);
    protected abstract void StateExit(State state);
}
