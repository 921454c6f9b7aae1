// Stands in for the Vectrosity line plug-in: a VectorLine holds its points, width and material on a
// GameObject with a renderer, and draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous }

    public class VectorLine
    {
        public List<Vector3> points3;
        public float lineWidth;
        public float textureScale;
        readonly RectTransform rect;
        readonly Renderer renderer;

        // An empty list with a capacity is filled with zero points up to that capacity.
        public VectorLine(string name, List<Vector3> points, float width, LineType lineType)
        {
            while (points.Count < points.Capacity) points.Add(Vector3.zero);
            points3 = points;
            lineWidth = width;
            var go = new GameObject(name, typeof(RectTransform));
            rect = (RectTransform)go.transform;
            renderer = go.AddComponent<MeshRenderer>();
        }

        public RectTransform rectTransform => rect;
        public Material material { get => renderer.sharedMaterial; set => renderer.material = value; }
        public int layer { get => rect.gameObject.layer; set => rect.gameObject.layer = value; }

        public void Draw3D() { }
    }
}
