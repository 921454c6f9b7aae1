using UnityEngine;

namespace iSlash
{
    /// <summary>
    /// One outline vertex. cut is 0 for an untouched vertex; ShapeUtils.CanPolySlice marks the
    /// points it adds with 1, -1 or 2. Arithmetic and rotation keep type, index and cut.
    /// </summary>
    public struct ShapePoint
    {
        public float x;
        public float y;
        public ShapePointType type;
        public int index;
        public int cut;

        public ShapePoint(float x, float y) : this(x, y, ShapePointType.Normal, 0, 0)
        {
        }

        public ShapePoint(float x, float y, ShapePointType type, int index, int cut)
        {
            this.x = x;
            this.y = y;
            this.type = type;
            this.index = index;
            this.cut = cut;
        }

        /// <summary>
        /// Turns the point about the origin by degrees, counter-clockwise for positive values.
        /// </summary>
        public static ShapePoint Rotate(ShapePoint point, float degrees)
        {
            Vector2 v = SlashMath.RotateVector(new Vector2(point.x, point.y), degrees);
            point.x = v.x;
            point.y = v.y;
            return point;
        }

        public ShapePoint Rotate(float degrees)
        {
            return Rotate(this, degrees);
        }

        public static ShapePoint operator +(ShapePoint point, Vector2 offset)
        {
            point.x += offset.x;
            point.y += offset.y;
            return point;
        }

        public static ShapePoint operator -(ShapePoint point, Vector2 offset)
        {
            point.x -= offset.x;
            point.y -= offset.y;
            return point;
        }
    }
}
