/*
 * Sets up a shape GameObject's mesh from outline points. Init stores the points and a copy of them
 * as OriginPoints. It gives the shape's renderer its materials and the shape's MeshCreator its
 * settings. It then builds the mesh from a given main MeshCreator, or from the points with a
 * random texture offset. The public fields are only filled once Init has run.
 */
using System;
using UnityEngine;

public class ShapeCompView {
    public MeshCreator MeshCreator;
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public GameObject Shape;
    public Material[] ShapeMaterials;
    public iSlash.ShapePoint[] ShapePoints;
    public iSlash.ShapePoint[] OriginPoints;
    
    public ShapeCompView() {}

    public void Init(GameObject parent, GameObject shape, iSlash.ShapePoint[] points, Material[] materials, MeshCreatorSettings meshSettings, MeshCreator mainMeshCreator = null)
    {
        Shape = shape;
        ShapeMaterials = materials;
        ShapePoints = points;
        // Clone makes a separate array, so putting new elements into ShapePoints leaves
        // OriginPoints unchanged.
        OriginPoints = (iSlash.ShapePoint[])points.Clone();
        
        MeshFilter = Shape.GetComponent<MeshFilter>();
        MeshRenderer = Shape.GetComponent<MeshRenderer>();
        MeshRenderer.sharedMaterials = ShapeMaterials;
        
        MeshCreator = Shape.GetComponent<MeshCreator>();
        MeshCreator.settings = meshSettings;
        // With a main creator, the mesh comes from it and the points are not used for the mesh.
        if (mainMeshCreator != null)
        {
            MeshCreator.Create(mainMeshCreator);
        }
        else
        {
            int aCount = points.Length;
            Vector3[] vertices = new Vector3[aCount];
            for(int i = 0; i < aCount; ++i)
            {
                // Points are laid flat on z 0.
                vertices[i] = new Vector3(points[i].x, points[i].y, 0);
            }
            MeshCreator.Create(vertices);
            Vector2 offsetMin = MeshCreator.minTextureOffset;
            Vector2 offsetMax = MeshCreator.maxTextureOffset;
            // One random factor is used for both axes, so the offset lies on the line from min to
            // max. Example: min (0,0), max (1,2) and factor 0.5 give (0.5,1).
            Vector2 offset = offsetMin + (offsetMax - offsetMin) * UnityEngine.Random.Range(0.0f, 1.0f);
            MeshCreator.InitMainShapeExtraTextureOffset(offset);
        }
    }
}
