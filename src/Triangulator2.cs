/*
 * Ear clipping: Triangulate walks the polygon counterclockwise through an index list, asks Snip
 * whether each corner is an ear, and cuts each ear's tip from the list until one triangle is left.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits a simple polygon (points in order, either winding) into triangles by ear clipping.
/// </summary>
public class Triangulator2
{
    private readonly Vector2[] _points;

    public Triangulator2(Vector2[] points)
    {
        _points = points;
    }

    /// <summary>
    /// Indexes into the points, three per triangle, wound like the polygon.
    /// </summary>
    public int[] Triangulate()
    {
        List<int> indices = new List<int>();
        int n = _points.Length;
        if (n < 3)
        {
            return indices.ToArray();
        }

        int[] v = new int[n];
        // Area is positive for counterclockwise points, so v lists them counterclockwise either
        // way, as Snip's convexity test needs.
        bool counterClockwise = Area() > 0f;
        for (int i = 0; i < n; i++)
        {
            v[i] = counterClockwise ? i : n - 1 - i;
        }

        // Tries left; each ear found resets it, and if 2n corners in a row fail, the triangles
        // found so far are returned.
        int count = 2 * n;
        for (int b = n - 1; n > 2; )
        {
            if (count-- <= 0)
            {
                break;
            }
            // a, b, c are three neighbouring places in v, wrapping at n: with n = 4 and b = 3 they
            // become 3, 0, 1.
            int a = b;
            if (n <= a) a = 0;
            b = a + 1;
            if (n <= b) b = 0;
            int c = b + 1;
            if (n <= c) c = 0;

            if (Snip(a, b, c, n, v))
            {
                indices.Add(v[a]);
                indices.Add(v[b]);
                indices.Add(v[c]);
                // The ear's tip b is dropped by shifting the later entries left.
                for (int s = b, t = b + 1; t < n; s++, t++)
                {
                    v[s] = v[t];
                }
                n--;
                count = 2 * n;
            }
        }

        // Reversing flips each triple as well as their order, so every triangle comes out
        // clockwise in x/y.
        indices.Reverse();
        return indices.ToArray();
    }

    private float Area()
    {
        float a = 0f;
        // Shoelace sum, with p starting at the last point so the closing edge counts: the unit
        // square in counterclockwise order gives 2, so an area of 1.
        for (int p = _points.Length - 1, q = 0; q < _points.Length; p = q++)
        {
            a += _points[p].x * _points[q].y - _points[q].x * _points[p].y;
        }
        return a * 0.5f;
    }

    /// <summary>
    /// True when the corner u, v, w is convex and no other point lies inside it.
    /// </summary>
    private bool Snip(int u, int v, int w, int n, int[] verts)
    {
        Vector2 a = _points[verts[u]];
        Vector2 b = _points[verts[v]];
        Vector2 c = _points[verts[w]];
        // A cross product below Epsilon means a reflex or flat corner, never an ear.
        if (Mathf.Epsilon > ((b.x - a.x) * (c.y - a.y)) - ((b.y - a.y) * (c.x - a.x)))
        {
            return false;
        }
        for (int p = 0; p < n; p++)
        {
            if (p == u || p == v || p == w)
            {
                continue;
            }
            if (InsideTriangle(a, b, c, _points[verts[p]]))
            {
                return false;
            }
        }
        return true;
    }

    private static bool InsideTriangle(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
    {
        float c1 = (c.x - b.x) * (p.y - b.y) - (c.y - b.y) * (p.x - b.x);
        float c2 = (a.x - c.x) * (p.y - c.y) - (a.y - c.y) * (p.x - c.x);
        float c3 = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
        // Points on an edge count as inside too.
        return c1 >= 0f && c2 >= 0f && c3 >= 0f;
    }
}
