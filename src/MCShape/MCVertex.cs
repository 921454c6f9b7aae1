/*
 * Holds a mutable position, so edges that share one instance see the same point.
 */
using UnityEngine;

namespace MCShape
{
    public class MCVertex
    {
        public Vector3 position;

        public MCVertex(Vector3 position)
        {
            this.position = position;
        }
    }
}
