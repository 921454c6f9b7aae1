/*
 * Describes a shape edge between two vertices with a cut type. Cut types are merged so that two
 * different non-None types become Both, which counts as cut in each direction.
 */
namespace MCShape
{
    public class MCEdge
    {
        public CutType cutType;
        public MCVertex v1;
        public MCVertex v2;

        public MCEdge(MCVertex vertex1, MCVertex vertex2, CutType aCutType)
        {
            v1 = vertex1;
            v2 = vertex2;
            cutType = aCutType;
        }

        /// <summary>
        /// Example: Clockwise with None gives Clockwise; Clockwise with CounterClockwise gives
        /// Both.
        /// </summary>
        public static CutType CombineCutTypes(CutType type1, CutType type2)
        {
            if (type1 == type2)
                return type1;

            if (type1 == CutType.None)
                return type2;

            if (type2 == CutType.None)
                return type1;

            return CutType.Both;
        }

        /// <summary>
        /// Returns a new edge with one vertex swapped and leaves this edge unchanged.
        /// </summary>
        public MCEdge CopyWithChangedVertex(bool first, MCVertex v)
        {
            MCEdge edge = new MCEdge(v1, v2, cutType);
            if (first)
                edge.v1 = v;
            else
                edge.v2 = v;

            return edge;
        }

        public MCVertex GetVertex(bool first)
        {
            return first ? v1 : v2;
        }

        public bool IsCutClockWise()
        {
            return cutType == CutType.Clockwise || cutType == CutType.Both;
        }

        public bool IsCutCounterClockWise()
        {
            return cutType == CutType.CounterClockwise || cutType == CutType.Both;
        }
    }

}
