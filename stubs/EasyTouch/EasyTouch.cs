// Stands in for the EasyTouch input plug-in (HedgehogTeam.EasyTouch): the touch events the game
// subscribes to, raised from typed touches given to EasyTouch.Feed by the player or tests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public int fingerIndex;
        public Vector2 position, startPosition, deltaPosition;
        public GameObject pickedObject;
    }

    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);

        public static event TouchStartHandler On_TouchStart;
        public static event TouchDownHandler On_TouchDown;
        public static event TouchUpHandler On_TouchUp;

        class Finger { public Vector2 start, pos, last; public bool fed; }
        static readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();
        static EasyTouch instance;

        // phase: "down" (began), "move" (moved) or "up" (ended); screenPosition in pixels.
        // down raises On_TouchStart then On_TouchDown, move raises On_TouchDown, up raises
        // On_TouchUp; a held finger also raises On_TouchDown on every frame it is not fed.
        public static void Feed(string phase, Vector2 screenPosition, int fingerIndex = 0)
        {
            if (!instance) instance = new GameObject("EasyTouch").AddComponent<EasyTouch>();
            phase = phase.ToLowerInvariant();
            fingers.TryGetValue(fingerIndex, out var f);
            if (phase == "up" || phase == "ended")
            {
                if (f == null) return;
                fingers.Remove(fingerIndex);
                f.pos = screenPosition;
                var g = Make(fingerIndex, f);
                On_TouchUp?.Invoke(g);
                return;
            }
            if (phase != "down" && phase != "began" && phase != "move" && phase != "moved")
                throw new ArgumentException("unknown touch phase " + phase);
            if (f == null)
            {
                fingers[fingerIndex] = f = new Finger { start = screenPosition, pos = screenPosition, last = screenPosition };
                On_TouchStart?.Invoke(Make(fingerIndex, f));
            }
            f.pos = screenPosition;
            f.fed = true;
            On_TouchDown?.Invoke(Make(fingerIndex, f));
        }

        static Gesture Make(int index, Finger f)
        {
            var g = new Gesture { fingerIndex = index, position = f.pos, startPosition = f.start, deltaPosition = f.pos - f.last, pickedObject = Pick(f.pos) };
            f.last = f.pos;
            return g;
        }

        // The object under the point: the nearest (lowest z) enabled 2D collider holding the point
        // seen from the main camera; a circle uses its radius times its scale, others 0.5.
        static GameObject Pick(Vector2 screen)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            Vector2 p = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
            GameObject best = null;
            float bestZ = float.MaxValue;
            foreach (var c in FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled) continue;
                var t = c.transform;
                var s = t.lossyScale;
                float r = (c is CircleCollider2D circle ? circle.radius : 0.5f) * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                if (Vector2.Distance(p, t.position) <= r && t.position.z < bestZ) { best = c.gameObject; bestZ = t.position.z; }
            }
            return best;
        }

        void Update()
        {
            foreach (var pair in new List<KeyValuePair<int, Finger>>(fingers))
            {
                if (pair.Value.fed) pair.Value.fed = false;
                else On_TouchDown?.Invoke(Make(pair.Key, pair.Value));
            }
        }

        void OnDestroy()
        {
            if (instance == this) { fingers.Clear(); instance = null; }
        }
    }
}
