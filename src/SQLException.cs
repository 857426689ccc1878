/// <summary>
/// The server's database failed.
/// </summary>
public class SQLException : BaseException
{
    public SQLException()
    {
    }

    public SQLException(string message, int codeError) : base(message, codeError)
    {
    }
}
