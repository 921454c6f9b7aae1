using iSlash;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace MCShape
{
    /// <summary>
    /// Holds the results of cutting one layer: indices, intersection points and flags.
    /// </summary>
    struct LayerCutInfo
    {
        /**
         * This is true if the cut layer is valid
         */
        public bool valid;

        public int repeatStartIndex;
        public int repeatEndIndex;

        /**
         * This is the start index of main layer being cut
         * It is relative to affected children layers
         * to represent a couple of vertices in those layers starting path
         */
        public int cutStartIndex;
        public int cutEndIndex;

        /**
         * This is true if cut happened successfully
         * Major drawback of us not having degraded cut algorithm so far is false value
         * and wrong behaviour (eg. cutting into areas already cut)
         */
        public bool cutSuccess;

        /**
         * This is an additional info. It has to deal with the fact that
         * after cut is done, there can remain another parts of the main layer.
         * It happens when cut is done into one cut layer via more than one tie
         * from the two inner orbits.
         * So, there is a next notch inside main layer between
         * those two ties into the cut one.
         * Those 'other parts' are remaining parts of the main layer.
         * This is used to patch main layer in a later part of a coming code.
         */
        public bool mainShapeTangled;

        public IntersectionPoint intersection1;
        public IntersectionPoint intersection2;

        /**
          * cut line intersection points with actually cut layer, notice also them as actually cut
          */
        public Vector3 actualCutPointUsed1;
        public Vector3 actualCutPointUsed2;

        public Vector3 childIntersection1;
        public Vector3 childIntersection2;

        public bool addChildIntersection1;
        public bool addChildIntersection2;

        public override string ToString()
        {
            return
                "LayerCutInfo: cutStartIndex, cutEndIndex: (" + cutStartIndex + ", " + cutEndIndex + "), cutSuccess: " +
                cutSuccess + ", mainShapeTangled: " + mainShapeTangled;
        }
    }

}
