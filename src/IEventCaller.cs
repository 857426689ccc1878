/// <summary>
/// A script that an animation event reaches through one method, with an optional argument.
/// </summary>
public interface IEventCaller
{
    void EventImplementation(string argument = null);
}
