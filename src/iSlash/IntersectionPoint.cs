namespace iSlash
{
    /// <summary>
    /// Where a line crosses an outline edge: (x, y) is the crossing, (ox, oy) and index are the
    /// edge's start vertex. zero (all 0) stands for "no point".
    /// </summary>
    public struct IntersectionPoint
    {
        public float x;
        public float y;
        public float ox;
        public float oy;
        public int index;

        public static readonly IntersectionPoint zero = new IntersectionPoint();

        public IntersectionPoint(float x, float y, float ox, float oy, int index)
        {
            this.x = x;
            this.y = y;
            this.ox = ox;
            this.oy = oy;
            this.index = index;
        }
    }
}
