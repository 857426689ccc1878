using System;

/// <summary>
/// What the server's "token" route answers, and when it was obtained.
/// </summary>
[Serializable]
public class Token
{
    public string access_token;
    public string token_type;
    public int expires_in;
    public DateTime obtained;
}
