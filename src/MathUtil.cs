using UnityEngine;

public static class MathUtil
{
    /// <summary>
    /// Whether the two rectangles overlap; rectangles that only touch at an edge do not.
    /// </summary>
    public static bool Intersect(ref Rect a, ref Rect b)
    {
        return a.x < b.x + b.width && b.x < a.x + a.width
            && a.y < b.y + b.height && b.y < a.y + a.height;
    }
}
