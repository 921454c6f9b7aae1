using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Outline helpers for MeshCreator. The static scratch lists are shared, so these methods are not
/// re-entrant.
/// </summary>
public static class MeshCreatorHelper
{
    private static List<int> _remaining = new List<int>(64);

    public static void Init()
    {
        _remaining.Clear();
    }

    /// <summary>
    /// Twice the signed area; positive for counter-clockwise points.
    /// </summary>
    public static float SignedArea2(List<Vector2> points)
    {
        float sum = 0;
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
        {
            sum += points[j].x * points[i].y - points[i].x * points[j].y;
        }
        return sum;
    }

    public static float Cross(Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }

    /// <summary>
    /// Moves every point inward so that each edge runs parallel to its old line at its own
    /// distance (offsets[i] belongs to the edge from point i to point i + 1). A point is never moved
    /// more than three times its larger offset, which keeps sharp corners in check.
    /// </summary>
    public static void Inset(List<Vector2> points, List<float> offsets, float orientation, List<Vector2> result)
    {
        result.Clear();
        int n = points.Count;
        for (int i = 0; i < n; i++)
        {
            int prev = (i + n - 1) % n;
            Vector2 n0 = InwardNormal(points[prev], points[i], orientation);
            Vector2 n1 = InwardNormal(points[i], points[(i + 1) % n], orientation);
            float d0 = offsets[prev];
            float d1 = offsets[i];
            float max = Mathf.Max(d0, d1);
            float det = Cross(n0, n1);
            Vector2 move;
            if (Mathf.Abs(det) < 1e-4f)
            {
                move = (n0 + n1).normalized * max;
            }
            else
            {
                move = new Vector2((d0 * n1.y - n0.y * d1) / det, (n0.x * d1 - d0 * n1.x) / det);
                if (move.magnitude > 3 * max)
                    move = move.normalized * 3 * max;
            }
            result.Add(points[i] + move);
        }
    }

    private static Vector2 InwardNormal(Vector2 a, Vector2 b, float orientation)
    {
        Vector2 d = (b - a).normalized;
        return new Vector2(-d.y, d.x) * orientation;
    }

    /// <summary>
    /// Ear clipping. Adds index triples that run the same way round as the points; falls back to
    /// a fan when the outline is not simple.
    /// </summary>
    public static void Triangulate(List<Vector2> points, List<int> triangles)
    {
        float orientation = SignedArea2(points) >= 0 ? 1 : -1;
        _remaining.Clear();
        for (int i = 0; i < points.Count; i++)
        {
            _remaining.Add(i);
        }
        while (_remaining.Count > 3)
        {
            int count = _remaining.Count;
            int ear = -1;
            for (int i = 0; i < count && ear < 0; i++)
            {
                int a = _remaining[(i + count - 1) % count], b = _remaining[i], c = _remaining[(i + 1) % count];
                if (Cross(points[b] - points[a], points[c] - points[b]) * orientation <= 0)
                    continue;
                bool empty = true;
                foreach (int k in _remaining)
                {
                    if (k != a && k != b && k != c && InTriangle(points[k], points[a], points[b], points[c], orientation))
                    {
                        empty = false;
                        break;
                    }
                }
                if (empty)
                    ear = i;
            }
            if (ear < 0)
                break;
            triangles.Add(_remaining[(ear + count - 1) % count]);
            triangles.Add(_remaining[ear]);
            triangles.Add(_remaining[(ear + 1) % count]);
            _remaining.RemoveAt(ear);
        }
        for (int i = 1; i + 1 < _remaining.Count; i++)
        {
            triangles.Add(_remaining[0]);
            triangles.Add(_remaining[i]);
            triangles.Add(_remaining[i + 1]);
        }
    }

    private static bool InTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c, float orientation)
    {
        return Cross(b - a, p - a) * orientation > 0 && Cross(c - b, p - b) * orientation > 0 && Cross(a - c, p - c) * orientation > 0;
    }
}
