using System;

/// <summary>
/// An error answered by the server (or the lack of an answer); codeError is the code shown to the
/// player.
/// </summary>
public class BaseException : Exception
{
    public int codeError;

    public BaseException()
    {
    }

    public BaseException(string message, int codeError) : base(message)
    {
        this.codeError = codeError;
    }
}
