/// <summary>
/// What was to be created already exists (e.g. a taken email or nickname).
/// </summary>
public class ExistException : BaseException
{
    public ExistException()
    {
    }

    public ExistException(string message, int codeError) : base(message, codeError)
    {
    }
}
