/*
 * Extension helpers that return modified copies of vectors: replace or negate one axis of a
 * Vector3, take per-axis absolute values, or find the midpoint of two Vector2s. Vectors are
 * structs, so callers must use the returned value.
 */
using UnityEngine;

public static class VectorExtension
{
    public static Vector3 Set(this Vector3 v, float value, Axe axe)
    {
        // Only X, Y and Z are handled. Combined axes such as XY fall through, and the vector comes
        // back unchanged.
        switch(axe)
        {
            case Axe.X:
                v = new Vector3(value,
                                     v.y,
                                     v.z );
                break;
            case Axe.Y:
                v = new Vector3(v.x,
                                     value,
                                     v.z);
                break;
            case Axe.Z:
                v = new Vector3(v.x,
                                     v.y,
                                     value);
                break;
        }

        return v;
    }

    public static Vector3 Reverse(this Vector3 v, Axe axe)
    {
        // (1,2,3) reversed on Y gives (1,-2,3). Combined axes again return the vector unchanged.
        switch (axe)
        {
            case Axe.X:
                v = new Vector3(-v.x,
                                     v.y,
                                     v.z);
                break;
            case Axe.Y:
                v = new Vector3(v.x,
                                     -v.y,
                                     v.z);
                break;
            case Axe.Z:
                v = new Vector3(v.x,
                                     v.y,
                                     -v.z);
                break;
        }

        return v;
    }

    public static Vector3 Abs(this Vector3 v)
    {
        return new Vector3(Mathf.Abs(v.x),
                           Mathf.Abs(v.y),
                           Mathf.Abs(v.z));
    }

    public static Vector2 Middle(this Vector2 v1,Vector2 v2)
    {
        // (0,0) and (4,2) give (2,1).
        return new Vector2((v1.x + v2.x) / 2, (v1.y + v2.y) / 2);
    }

    public enum Axe { X, Y, Z, XY, XZ, YZ, XYZ }
}
