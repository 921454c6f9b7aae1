/*
 * Unity extension helpers: get a component's RectTransform, and set only the x of a transform's
 * local position while keeping y and z.
 */
using UnityEngine;

namespace BralaVik
{
    public static class UnityExtension
    {
        public static RectTransform rectTransform(this Component component)
        {
            return component.GetComponent<RectTransform>();
        }

        public static void SetLocalPositionX(this Transform transform, float x)
        {
            Vector3 position = transform.localPosition;
            position.x = x;
            transform.localPosition = position;
        }
    }
}
