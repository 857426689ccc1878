/// <summary>
/// The server could not be reached; always code 101.
/// </summary>
public class InternetException : BaseException
{
    public InternetException(string message) : base(message, 101)
    {
    }
}
