/// <summary>
/// What was asked for does not exist.
/// </summary>
public class NotExistException : BaseException
{
    public NotExistException()
    {
    }

    public NotExistException(string message, int codeError) : base(message, codeError)
    {
    }
}
