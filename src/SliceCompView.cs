/*
 * Cuts a GameObject that has a Slicer2D into pieces and lets them fall. One overload cuts along a
 * line between two points; the other explodes around the object's position. Both strip DartView
 * and NodeAutoRotate from the original and from every piece. Each piece gets a non-kinematic
 * Rigidbody2D with gravity 1, a sideways push at its mesh centre, and a DestroyAfterTime with
 * lifetime 3. Objects without a Slicer2D are left alone.
 */
using UnityEngine;

public class SliceCompView {
    private GameObject parent;
    
    public SliceCompView() {
    }
    
    public void Slice(Vector2 firstPoint, Vector2 secondPoint, GameObject parent)
    {
        Slicer2D slicer = parent.GetComponent<Slicer2D>();
        if (slicer == null)
        {
            return;
        }

        // Unity removes destroyed components at the end of the frame, so a DartView that calls
        // this can still finish its handler.
        GameObject.Destroy(slicer.GetComponent<DartView>());
        GameObject.Destroy(slicer.GetComponent<NodeAutoRotate>());

        Vector2f cutter = new Vector2f(parent.transform.position.x, parent.transform.position.y);
        
        Slice2D aSlice2D = slicer.LinearSlice(new Pair2f(new Vector2f(firstPoint), new Vector2f(secondPoint)));
        foreach (GameObject go in aSlice2D.gameObjects)
        {
            GameObject.Destroy(go.GetComponent<DartView>());
            GameObject.Destroy(go.GetComponent<NodeAutoRotate>());

            Rigidbody2D rigidbody = go.GetComponent<Rigidbody2D>();
            if (rigidbody == null)
            {
                rigidbody = go.AddComponent<Rigidbody2D>();
            }
            if (rigidbody)
            {
                rigidbody.isKinematic = false;
                rigidbody.gravityScale = 1;

                // Mesh bounds are local; TransformPoint turns the centre into world space so the
                // force lands where the piece actually is.
                Vector3 aCenter = go.transform.TransformPoint(go.GetComponent<MeshFilter>().mesh.bounds.center);
                Vector2 point = new Vector2(aCenter.x, aCenter.y);

                // Small sideways push applied at the mesh centre, in world space, so the pieces drift
                // apart as they fall.
                rigidbody.AddForceAtPosition(new Vector2(5, 0), point);
            }
            
            var timeRemover = go.AddComponent<DestroyAfterTime>();
            timeRemover.lifetime = 3;
        }
    }
    
    public void Slice(GameObject parent)
    {
        Slicer2D slicer = parent.GetComponent<Slicer2D>();
        if (slicer == null)
        {
            return;
        }

        GameObject.Destroy(slicer.GetComponent<DartView>());
        GameObject.Destroy(slicer.GetComponent<NodeAutoRotate>());

        Vector2f cutter = new Vector2f(parent.transform.position.x, parent.transform.position.y);
        // The explosion is centred on the object's own position.
        Slice2D aSlice2D = slicer.ExplodingSlice(cutter);
        foreach (GameObject go in aSlice2D.gameObjects)
        {
            GameObject.Destroy(go.GetComponent<DartView>());
            GameObject.Destroy(go.GetComponent<NodeAutoRotate>());

            Rigidbody2D rigidbody = go.GetComponent<Rigidbody2D>();
            if (rigidbody == null)
            {
                rigidbody = go.AddComponent<Rigidbody2D>();
            }
            if (rigidbody)
            {
                rigidbody.isKinematic = false;
                rigidbody.gravityScale = 1;

                Vector3 aCenter = go.transform.TransformPoint(go.GetComponent<MeshFilter>().mesh.bounds.center);
                Vector2 point = new Vector2(aCenter.x, aCenter.y);

                // A much larger push than the line cut (115 against 5), so bomb pieces are thrown
                // apart harder.
                rigidbody.AddForceAtPosition(new Vector2(115, 0), point);
            }
            
            var timeRemover = go.AddComponent<DestroyAfterTime>();
            timeRemover.lifetime = 3;
        }
    }
}
