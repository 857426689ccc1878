/// <summary>
/// The server found the same record twice.
/// </summary>
public class DoublonException : BaseException
{
    public DoublonException()
    {
    }

    public DoublonException(string message, int codeError) : base(message, codeError)
    {
    }
}
