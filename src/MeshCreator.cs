/*
 * Keeps a sliced shape's outline as a closed ring of MCEdge objects, together with the cut lines
 * made so far, and builds the mesh again from them. Create, Cut and
 * InitMainShapeExtraTextureOffset all end in Build. Create(Vector3[]) forgets earlier cut lines;
 * Cut adds its line before SetOutline, so the new edges along that line are tagged as cut. Build
 * chamfers the outline into _points and _cutEdges, insets it twice through SetOffsets, stacks
 * three rings of side quads and triangulates the top. DoesAllowCut only reads the edges and
 * changes nothing.
 */
using System.Collections.Generic;
using iSlash;
using MCShape;
using UnityEngine;

/// <summary>
/// Builds the shape's mesh into the object's MeshFilter from its outline: a base wall, a bevel and
/// an upper slope, each raised toward the camera (-z) and inset by the settings, closed by a flat
/// top. Edges made by cuts are not inset and take the inside material. Sub-meshes: 0 top, 1 cut
/// faces, 2 other sides.
/// </summary>
public class MeshCreator : MonoBehaviour
{
    /// <summary>
    /// May be null. Then every height, inset and corner size is 0, and the cut depth check requires
    /// nothing.
    /// </summary>
    public MeshCreatorSettings settings;
    public Vector2 minTextureOffset = Vector2.zero;
    public Vector2 maxTextureOffset = Vector2.one;

    /// <summary>
    /// Maps world units to UV: one unit of x or y moves the texture by 0.25, so one texture tile
    /// spans 4 units.
    /// </summary>
    const float TextureScale = 0.25f;

    /// <summary>
    /// The source outline. Only SetOutline and Create(MeshCreator) replace it.
    /// </summary>
    private List<MCEdge> _edges = new List<MCEdge>();
    /// <summary>
    /// Stored flat as pairs: entries 2k and 2k+1 are the two ends of one cut line.
    /// </summary>
    private List<Vector2> _cutLines = new List<Vector2>();
    private Vector2 _extraTextureOffset;
    private Mesh _mesh;

    /// <summary>
    /// Scratch lists filled again by each Build. _cutEdges[i] and _offsets[i] belong to the edge
    /// that starts at _points[i].
    /// </summary>
    private List<Vector2> _points = new List<Vector2>();
    private List<bool> _cutEdges = new List<bool>();
    private List<float> _offsets = new List<float>();
    private List<Vector3> _vertices = new List<Vector3>();
    /// <summary>
    /// Index lists for sub-meshes 0, 1 and 2, reused from one build to the next.
    /// </summary>
    private List<int>[] _triangles = { new List<int>(), new List<int>(), new List<int>() };

    public void Create(Vector3[] points)
    {
        // Clearing here means a fresh outline has no cut faces at all.
        _cutLines.Clear();
        SetOutline(points);
        Build();
    }

    /// <summary>
    /// Copies the outline, its cut edges and the texture offset of another creator.
    /// </summary>
    public void Create(MeshCreator source)
    {
        if (settings == null)
            settings = source.settings;
        _extraTextureOffset = source._extraTextureOffset;
        // Copied rather than shared, so later cuts on either creator leave the other unchanged.
        _cutLines = new List<Vector2>(source._cutLines);
        int n = source._edges.Count;
        // New vertex objects, so these edges never share positions with the source. Each edge ends
        // at the next edge's start, and i+1 mod n closes the ring.
        MCVertex[] vertices = new MCVertex[n];
        for (int i = 0; i < n; i++)
        {
            vertices[i] = new MCVertex(source._edges[i].v1.position);
        }
        _edges.Clear();
        for (int i = 0; i < n; i++)
        {
            _edges.Add(new MCEdge(vertices[i], vertices[(i + 1) % n], source._edges[i].cutType));
        }
        Build();
    }

    public void InitMainShapeExtraTextureOffset(Vector2 offset)
    {
        _extraTextureOffset = offset;
        Build();
    }

    /// <summary>
    /// Rebuilds the mesh from the outline left after cutting along p1-p2. Edges lying on this or an
    /// earlier cut line become cut faces.
    /// </summary>
    public void Cut(Vector3[] points, ShapePoint[] removedShapePoints, int[] cuts, Vector2 p1, Vector2 p2, bool usingFirstShape, bool firstShapeIsToTheRightOfCut)
    {
        // Added before SetOutline, so CutTypeOf already sees this line when it tags the new edges.
        _cutLines.Add(p1);
        _cutLines.Add(p2);
        SetOutline(points);
        Build();
    }

    /// <summary>
    /// The cut runs between the outline crossings nearest to its two ends (looked for up to 0.25
    /// beyond them, as callers stretch the swipe that far). It must not cross the outline in
    /// between and must leave both parts deep enough for the inset layers.
    /// </summary>
    public bool DoesAllowCut(Vector3 cutPointOne, Vector3 cutPointTwo, bool usingFirstShape, bool firstShapeIsToTheRightOfCut)
    {
        // With fewer than three edges there is no real outline, so any cut is allowed.
        if (_edges.Count < 3)
            return true;
        LayerCutInfo info = CutLayer(cutPointOne, cutPointTwo);
        return info.valid && info.cutSuccess;
    }

    LayerCutInfo CutLayer(Vector2 one, Vector2 two)
    {
        LayerCutInfo info = new LayerCutInfo();
        Vector2 dir = (two - one).normalized;
        float length = (two - one).magnitude;
        // The swipe is stretched by 0.25 at both ends, so crossings just short of either end still
        // count.
        Vector2 from = one - dir * 0.25f;
        Vector2 to = two + dir * 0.25f;
        List<float> along = new List<float>();
        List<IntersectionPoint> points = new List<IntersectionPoint>();
        for (int i = 0; i < _edges.Count; i++)
        {
            Vector3 a = _edges[i].v1.position, b = _edges[i].v2.position;
            IntersectionPoint p;
            if (SlashMath.SegmentsIntersection(from, to, new ShapePoint(a.x, a.y, ShapePointType.Normal, i, 0), new ShapePoint(b.x, b.y, ShapePointType.Normal, i, 0), out p, 0))
            {
                // along is the signed distance of the crossing from one, measured along the swipe:
                // 0 at one, length at two, and negative before one.
                along.Add(Vector2.Dot(new Vector2(p.x, p.y) - one, dir));
                points.Add(p);
            }
        }
        // first is the crossing closest to along 0; second is the one closest to length.
        int first = -1, second = -1;
        for (int i = 0; i < along.Count; i++)
        {
            if (first < 0 || Mathf.Abs(along[i]) < Mathf.Abs(along[first]))
                first = i;
            if (second < 0 || Mathf.Abs(along[i] - length) < Mathf.Abs(along[second] - length))
                second = i;
        }
        // Invalid when no edge is crossed, or when one crossing is nearest to both ends, as
        // happens with a single crossing.
        info.valid = first >= 0 && first != second;
        if (!info.valid)
            return info;
        info.intersection1 = points[first];
        info.intersection2 = points[second];
        info.cutStartIndex = points[first].index;
        info.cutEndIndex = points[second].index;
        // The 1e-4 margin keeps the two chosen crossings, and any crossings at the same spot (such
        // as a vertex shared by two edges), from counting as in between.
        float low = Mathf.Min(along[first], along[second]) + 1e-4f, high = Mathf.Max(along[first], along[second]) - 1e-4f;
        // With crossings at -0.1, 1.2 and 3.1 and a length of 3, the ends are -0.1 and 3.1. The
        // value 1.2 lies between them: the swipe leaves and re-enters the outline, so it is
        // tangled.
        foreach (float value in along)
        {
            if (value > low && value < high)
                info.mainShapeTangled = true;
        }
        if (info.mainShapeTangled)
            return info;

        Vector2 start = new Vector2(info.intersection1.x, info.intersection1.y);
        Vector2 line = (new Vector2(info.intersection2.x, info.intersection2.y) - start).normalized;
        float right = 0, left = 0;
        foreach (MCEdge edge in _edges)
        {
            // line is unit length, so the cross product is the signed perpendicular distance of
            // each vertex. right and left end as the farthest reach on each side, starting from 0.
            float side = MeshCreatorHelper.Cross(line, (Vector2)edge.v1.position - start);
            right = Mathf.Max(right, -side);
            left = Mathf.Max(left, side);
        }
        // Each part must reach deeper than both insets together. With BevelInset 0.1 and
        // UpperInset 0.05, a part only 0.12 deep fails.
        float need = settings == null ? 0 : settings.BevelInset + settings.UpperInset;
        info.cutSuccess = right > need && left > need;
        return info;
    }

    void SetOutline(Vector3[] points)
    {
        _points.Clear();
        foreach (Vector3 p in points)
        {
            Vector2 v = p;
            // Drops points within 1e-4 of the previous one (squared distance 1e-8), so repeated
            // points make no zero-length edges.
            if (_points.Count == 0 || (v - _points[_points.Count - 1]).sqrMagnitude > 1e-8f)
                _points.Add(v);
        }
        // Also drops closing points that repeat the first, such as a ring given with its start
        // point repeated at the end.
        while (_points.Count > 1 && (_points[0] - _points[_points.Count - 1]).sqrMagnitude <= 1e-8f)
            _points.RemoveAt(_points.Count - 1);

        // The sign of the doubled signed area becomes +1 or -1; zero area counts as +1. CutTypeOf
        // uses it to tell which side the shape lies on.
        float orientation = MeshCreatorHelper.SignedArea2(_points) >= 0 ? 1 : -1;
        _edges.Clear();
        MCVertex first = null, last = null;
        foreach (Vector2 p in _points)
        {
            // Each vertex object is shared by the edge that ends at it and the edge that starts at
            // it.
            MCVertex v = new MCVertex(new Vector3(p.x, p.y, 0));
            if (last == null)
                first = v;
            else
                _edges.Add(new MCEdge(last, v, CutTypeOf(last.position, v.position, orientation)));
            last = v;
        }
        // A single point gives first == last and no closing edge, so no edges at all. Two points
        // give two edges, which Build then leaves empty.
        if (last != null && last != first)
            _edges.Add(new MCEdge(last, first, CutTypeOf(last.position, first.position, orientation)));
    }

    /// <summary>
    /// Compares an edge with the stored cut lines; the side follows from the outline's direction.
    /// </summary>
    CutType CutTypeOf(Vector2 a, Vector2 b, float orientation)
    {
        CutType type = CutType.None;
        for (int i = 0; i + 1 < _cutLines.Count; i += 2)
        {
            Vector2 p1 = _cutLines[i];
            Vector2 line = (_cutLines[i + 1] - p1).normalized;
            // An edge is on the line only if both of its ends lie within 1e-3 of it. The line is
            // unbounded here, so collinear edges beyond the cut's ends also match.
            if (Mathf.Abs(MeshCreatorHelper.Cross(line, a - p1)) > 1e-3f || Mathf.Abs(MeshCreatorHelper.Cross(line, b - p1)) > 1e-3f)
                continue;
            // The side follows from the edge's direction along the line together with the winding.
            // The same edge traversed the other way gets the opposite type.
            bool shapeOnLeft = (Vector2.Dot(b - a, line) > 0) == (orientation > 0);
            // Combined with the types from earlier lines, so an edge lying on several cut lines
            // carries them all.
            type = MCEdge.CombineCutTypes(type, shapeOnLeft ? CutType.CounterClockwise : CutType.Clockwise);
        }
        return type;
    }

    void Build()
    {
        // Adds a MeshFilter if there is none. One Mesh object is reused and cleared on every
        // build.
        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null)
            filter = gameObject.AddComponent<MeshFilter>();
        if (_mesh == null)
            _mesh = new Mesh();
        filter.sharedMesh = _mesh;
        _mesh.Clear();
        _vertices.Clear();
        foreach (List<int> list in _triangles)
            list.Clear();
        // With fewer than three edges the mesh stays empty but is still assigned.
        if (_edges.Count < 3)
            return;

        float baseHeight = 0, bevelHeight = 0, upperHeight = 0, bevelInset = 0, upperInset = 0, corner = 0;
        if (settings != null)
        {
            baseHeight = settings.BaseHeight;
            bevelHeight = settings.BevelHeight;
            upperHeight = settings.UpperHeight;
            bevelInset = settings.BevelInset;
            upperInset = settings.UpperInset;
            corner = settings.CornerBevel;
        }
        // _points is rebuilt here from _edges, so Build works the same after Create(MeshCreator),
        // which never fills _points.
        ChamferCorners(corner);
        // Recomputed because chamfering changes the points.
        float orientation = MeshCreatorHelper.SignedArea2(_points) >= 0 ? 1 : -1;

        List<Vector2> bevel = new List<Vector2>();
        List<Vector2> upper = new List<Vector2>();
        // Cut edges get offset 0, so cut faces keep the same x and y in every ring. Other edges
        // step inward by bevelInset, then by bevelInset + upperInset.
        SetOffsets(bevelInset);
        MeshCreatorHelper.Inset(_points, _offsets, orientation, bevel);
        SetOffsets(bevelInset + upperInset);
        MeshCreatorHelper.Inset(_points, _offsets, orientation, upper);

        // Heights go toward -z. For example, base 1, bevel 0.2 and upper 0.3 give rings at z 0,
        // -1, -1.2 and -1.5.
        float z1 = -baseHeight, z2 = z1 - bevelHeight, z3 = z2 - upperHeight;
        // The base wall rises straight up, with the same ring at both heights.
        AddSides(_points, 0, _points, z1, orientation);
        AddSides(_points, z1, bevel, z2, orientation);
        AddSides(bevel, z2, upper, z3, orientation);

        // Top vertices are separate copies of the side vertices, so RecalculateNormals keeps the
        // top and the sides apart at their shared edge.
        int top = _vertices.Count;
        foreach (Vector2 p in upper)
            _vertices.Add(new Vector3(p.x, p.y, z3));
        List<int> cap = new List<int>();
        MeshCreatorHelper.Triangulate(upper, cap);
        for (int i = 0; i + 2 < cap.Count; i += 3)
        {
            // Counter-clockwise outlines are turned over so the top faces the camera.
            _triangles[0].Add(top + cap[i]);
            _triangles[0].Add(top + cap[orientation > 0 ? i + 2 : i + 1]);
            _triangles[0].Add(top + cap[orientation > 0 ? i + 1 : i + 2]);
        }

        // UVs are planar from x and y only. Point (2, 4) with no extra offset gets UV (0.5, 1),
        // and side faces stretch along z.
        Vector2[] uv = new Vector2[_vertices.Count];
        for (int i = 0; i < uv.Length; i++)
        {
            uv[i] = new Vector2(_vertices[i].x, _vertices[i].y) * TextureScale + _extraTextureOffset;
        }
        _mesh.vertices = _vertices.ToArray();
        _mesh.uv = uv;
        // All three sub-meshes are set, even when a list is empty.
        _mesh.subMeshCount = 3;
        for (int i = 0; i < 3; i++)
        {
            _mesh.SetTriangles(_triangles[i].ToArray(), i);
        }
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();
    }

    /// <summary>
    /// Fills _points and _cutEdges from the edges, cutting each corner between two uncut edges
    /// back by up to the bevel size (never more than 40% of either edge).
    /// </summary>
    void ChamferCorners(float size)
    {
        _points.Clear();
        _cutEdges.Clear();
        int n = _edges.Count;
        for (int i = 0; i < n; i++)
        {
            // Corner i is the start of edge i, between the previous edge and this one.
            MCEdge prev = _edges[(i + n - 1) % n];
            MCEdge next = _edges[i];
            Vector2 p = next.v1.position;
            Vector2 toPrev = (Vector2)prev.v1.position - p;
            Vector2 toNext = (Vector2)next.v2.position - p;
            // For example, size 0.3 with neighbouring edges 0.5 and 2 long gives a cut of min(0.3,
            // 0.2) = 0.2.
            float cut = Mathf.Min(size, 0.4f * Mathf.Min(toPrev.magnitude, toNext.magnitude));
            // Corners nearly straight, wider than about 168.5 degrees (cosine at or below -0.98),
            // are not chamfered.
            bool sharp = Vector2.Dot(toPrev.normalized, toNext.normalized) > -0.98f;
            if (cut > 1e-4f && sharp && prev.cutType == CutType.None && next.cutType == CutType.None)
            {
                // A chamfered corner adds two points. The short edge between them is never a cut
                // edge, hence the false flag; the flag of the second point is set below from edge
                // i.
                _points.Add(p + toPrev.normalized * cut);
                _cutEdges.Add(false);
                _points.Add(p + toNext.normalized * cut);
            }
            else
            {
                _points.Add(p);
            }
            // One flag per point, for the edge that leaves it.
            _cutEdges.Add(next.cutType != CutType.None);
        }
    }

    /// <summary>
    /// One offset per point of ChamferCorners' output, in the same order.
    /// </summary>
    void SetOffsets(float inset)
    {
        _offsets.Clear();
        foreach (bool cut in _cutEdges)
            _offsets.Add(cut ? 0 : inset);
    }

    /// <summary>
    /// One quad per edge between two rings, facing outward.
    /// </summary>
    void AddSides(List<Vector2> lower, float lowerZ, List<Vector2> upper, float upperZ, float orientation)
    {
        int n = lower.Count;
        for (int i = 0; i < n; i++)
        {
            // j wraps to 0 to close the ring. Both rings are indexed alike, so upper needs at
            // least lower.Count points.
            int j = (i + 1) % n;
            int start = _vertices.Count;
            _vertices.Add(new Vector3(lower[i].x, lower[i].y, lowerZ));
            _vertices.Add(new Vector3(lower[j].x, lower[j].y, lowerZ));
            _vertices.Add(new Vector3(upper[j].x, upper[j].y, upperZ));
            _vertices.Add(new Vector3(upper[i].x, upper[i].y, upperZ));
            // Cut edges go to sub-mesh 1 and all other edges to sub-mesh 2, using the flag of
            // point i.
            List<int> list = _triangles[_cutEdges[i] ? 1 : 2];
            // Triangles are 0-2-1 and 0-3-2 for positive winding, and 0-1-2 and 0-2-3 otherwise,
            // so each quad faces outward in both cases.
            int b = orientation > 0 ? 2 : 1, c = orientation > 0 ? 1 : 2;
            list.Add(start); list.Add(start + b); list.Add(start + c);
            b = orientation > 0 ? 3 : 2; c = orientation > 0 ? 2 : 3;
            list.Add(start); list.Add(start + b); list.Add(start + c);
        }
    }
}
