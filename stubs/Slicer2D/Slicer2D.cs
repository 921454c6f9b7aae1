// Stands in for the Slicer2D plug-in (physics slicing of sprites and meshes). No geometry: a slice
// replaces the object by two plain copies of it, each with a mesh filter, which the game then lets
// fall and removes.
using System.Collections.Generic;
using UnityEngine;

public struct Vector2f
{
    public float x, y;

    public Vector2f(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2f(Vector2 v) : this(v.x, v.y)
    {
    }
}

public struct Pair2f
{
    public Vector2f A, B;

    public Pair2f(Vector2f a, Vector2f b)
    {
        A = a;
        B = b;
    }
}

public class Slice2D
{
    public List<GameObject> gameObjects = new List<GameObject>();
}

public class Slicer2D : MonoBehaviour
{
    public Slice2D LinearSlice(Pair2f slice)
    {
        return Split();
    }

    public Slice2D ExplodingSlice(Vector2f point)
    {
        return Split();
    }

    private Slice2D Split()
    {
        var result = new Slice2D();
        for (int i = 0; i < 2; i++)
        {
            var piece = Instantiate(gameObject, transform.parent);
            Destroy(piece.GetComponent<Slicer2D>());
            if (piece.GetComponent<MeshFilter>() == null)
            {
                piece.AddComponent<MeshFilter>();
            }
            result.gameObjects.Add(piece);
        }
        Destroy(gameObject);
        return result;
    }
}
