using UnityEngine;

namespace iSlash
{
    /// <summary>
    /// Plane geometry for cutting. Polygons are closed (the last point joins the first) and may
    /// run either way round; angles are in degrees, counter-clockwise positive.
    /// </summary>
    public static class SlashMath
    {
        const float Epsilon = 1e-5f;

        public static float DistanceSquared(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            return dx * dx + dy * dy;
        }

        public static bool IsTwoPointNearest(Vector2 a, Vector2 b, float tolerance)
        {
            return DistanceSquared(a.x, a.y, b.x, b.y) <= tolerance * tolerance;
        }

        /// <summary>
        /// Crossing of the segment a1-a2 with the edge b1-b2. Both are taken half-open (their end
        /// point belongs to the next segment or edge), so a line through a vertex, or a swipe split
        /// into frames, yields each crossing once. A crossing within tolerance of b1 is moved onto
        /// b1; the point keeps b1 as its edge start (ox, oy, index).
        /// </summary>
        public static bool SegmentsIntersection(Vector2 a1, Vector2 a2, ShapePoint b1, ShapePoint b2, out IntersectionPoint point, float tolerance)
        {
            point = IntersectionPoint.zero;
            float dx = a2.x - a1.x, dy = a2.y - a1.y;
            float ex = b2.x - b1.x, ey = b2.y - b1.y;
            float den = dx * ey - dy * ex;
            if (Mathf.Abs(den) < 1e-10f)
                return false;
            float fx = b1.x - a1.x, fy = b1.y - a1.y;
            float t = (fx * ey - fy * ex) / den;
            float u = (fx * dy - fy * dx) / den;
            if (t < 0 || t >= 1 || u < -Epsilon || u >= 1 - Epsilon)
                return false;

            float x = a1.x + t * dx;
            float y = a1.y + t * dy;
            if (DistanceSquared(x, y, b1.x, b1.y) <= tolerance * tolerance)
            {
                x = b1.x;
                y = b1.y;
            }
            point = new IntersectionPoint(x, y, b1.x, b1.y, b1.index);
            return true;
        }

        /// <summary>
        /// Even-odd rule; a point exactly on an edge may count either way.
        /// </summary>
        public static bool PointInPolygon(Vector2 p, ShapePoint[] polygon)
        {
            if (polygon == null)
                return false;
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                ShapePoint pi = polygon[i];
                ShapePoint pj = polygon[j];
                if ((pi.y > p.y) != (pj.y > p.y) && p.x < (pj.x - pi.x) * (p.y - pi.y) / (pj.y - pi.y) + pi.x)
                    inside = !inside;
            }
            return inside;
        }

        private static Vector2 ClosestPointOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f)
                return a;
            float t = Mathf.Clamp(Vector2.Dot(p - a, ab) / len, 0, 1);
            return a + ab * t;
        }

        /// <summary>
        /// True when the circle touches the segment; point is the segment's nearest point to the
        /// centre.
        /// </summary>
        public static bool CircleCollidesSegment(Vector2 center, float radius, Vector2 a, Vector2 b, out Vector2 point)
        {
            point = ClosestPointOnSegment(center, a, b);
            return (point - center).sqrMagnitude <= radius * radius;
        }

        /// <summary>
        /// Finds the edge the circle overlaps deepest, counting only overlaps deeper than the
        /// incoming depth. On a hit depth becomes that overlap and push the vector from the centre
        /// toward the edge, as long as the overlap; subtracting push moves the circle clear.
        /// </summary>
        public static bool CircleSegmentIntersectionVector(ShapePoint[] polygon, bool closed, Vector2 center, float radius, ref float depth, ref Vector2 push)
        {
            bool hit = false;
            int count = closed ? polygon.Length : polygon.Length - 1;
            for (int i = 0; i < count; i++)
            {
                Vector2 a = new Vector2(polygon[i].x, polygon[i].y);
                ShapePoint next = polygon[(i + 1) % polygon.Length];
                Vector2 b = new Vector2(next.x, next.y);
                Vector2 q = ClosestPointOnSegment(center, a, b);
                Vector2 dir = q - center;
                float distance = dir.magnitude;
                float overlap = radius - distance;
                if (overlap <= depth)
                    continue;
                if (distance < 1e-6f)
                {
                    Vector2 edge = (b - a).normalized;
                    dir = new Vector2(edge.y, -edge.x);
                }
                depth = overlap;
                push = dir.normalized * overlap;
                hit = true;
            }
            return hit;
        }

        /// <summary>
        /// Unsigned area, whichever way round the points run.
        /// </summary>
        public static float PolyArea(ShapePoint[] polygon)
        {
            return Mathf.Abs(SignedArea(polygon));
        }

        /// <summary>
        /// Positive for counter-clockwise points.
        /// </summary>
        private static float SignedArea(ShapePoint[] polygon)
        {
            if (polygon == null)
                return 0;
            float sum = 0;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                sum += polygon[j].x * polygon[i].y - polygon[i].x * polygon[j].y;
            }
            return sum * 0.5f;
        }

        public static Rect GetBound(ShapePoint[] polygon)
        {
            if (polygon == null || polygon.Length == 0)
                return new Rect(0, 0, 0, 0);
            float minX = polygon[0].x, maxX = minX, minY = polygon[0].y, maxY = minY;
            foreach (ShapePoint p in polygon)
            {
                minX = Mathf.Min(minX, p.x);
                maxX = Mathf.Max(maxX, p.x);
                minY = Mathf.Min(minY, p.y);
                maxY = Mathf.Max(maxY, p.y);
            }
            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// The centroid of the area; the mean of the points when the area is about zero.
        /// </summary>
        public static Vector2 GetShapeCenter(ShapePoint[] polygon)
        {
            int n = polygon.Length;
            float area = 0, cx = 0, cy = 0, mx = 0, my = 0;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                float c = polygon[j].x * polygon[i].y - polygon[i].x * polygon[j].y;
                area += c;
                cx += (polygon[j].x + polygon[i].x) * c;
                cy += (polygon[j].y + polygon[i].y) * c;
                mx += polygon[i].x;
                my += polygon[i].y;
            }
            if (Mathf.Abs(area) < 1e-6f)
                return n == 0 ? Vector2.zero : new Vector2(mx / n, my / n);
            return new Vector2(cx / (3 * area), cy / (3 * area));
        }

        public static Vector2 RotateVector(Vector2 v, float degrees)
        {
            float rad = degrees * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rad);
            float sin = Mathf.Sin(rad);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }

        /// <summary>
        /// Signed angle from (x1, y1) to (x2, y2), in -180..180.
        /// </summary>
        public static float Angle2D(float x1, float y1, float x2, float y2)
        {
            return Mathf.Atan2(x1 * y2 - y1 * x2, x1 * x2 + y1 * y2) * Mathf.Rad2Deg;
        }
    }
}
