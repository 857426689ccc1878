using System;

/// <summary>
/// Three values sent together to the server (e.g. boss id, user id, score).
/// </summary>
[Serializable]
public class Tripod<T1, T2, T3>
{
    public T1 first;
    public T2 second;
    public T3 third;

    public Tripod(T1 first, T2 second, T3 third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }
}
