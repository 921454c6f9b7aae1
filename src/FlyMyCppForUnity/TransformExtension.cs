/*
 * Extension methods that replace one world-space axis of a transform's position and keep the other
 * two. The Vector3 is copied, changed and assigned back, because position returns a struct copy.
 */
using UnityEngine;

namespace FlyMyCppForUnity
{
    public static class TransformExtension
    {
        public static void SetPositionX(this Transform transform, float x)
        {
            Vector3 position = transform.position;
            position.x = x;
            transform.position = position;
        }

        public static void SetPositionY(this Transform transform, float y)
        {
            Vector3 position = transform.position;
            position.y = y;
            transform.position = position;
        }

        public static void SetPositionZ(this Transform transform, float z)
        {
            Vector3 position = transform.position;
            position.z = z;
            transform.position = position;
        }
    }
}
