// Slicing geometry: where a swipe crosses an outline, the two polygons a cut makes, areas and
// inside tests.
using System.Collections.Generic;
using System.Linq;
using iSlash;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class GeometryTests
{
    static ShapePoint[] Poly(params float[] xy)
    {
        return Enumerable.Range(0, xy.Length / 2).Select(i => new ShapePoint(xy[2 * i], xy[2 * i + 1], ShapePointType.Normal, i, 0)).ToArray();
    }

    // (-1,-1) (1,-1) (1,1) (-1,1), counter-clockwise.
    static readonly ShapePoint[] Square = Poly(-1, -1, 1, -1, 1, 1, -1, 1);

    // An L: the square 0..2 x 0..2 without its top-right quarter (area 3).
    static readonly ShapePoint[] L = Poly(0, 0, 2, 0, 2, 1, 1, 1, 1, 2, 0, 2);

    [Fact]
    public void IntersectionsAreSortedAlongTheSwipe()
    {
        // The edge met first in the outline (x = 1) is the far one from the start.
        var hits = new List<IntersectionPoint>();
        ShapeUtils.GetIntersections(Square, new Vector2(-2, 0.5f), new Vector2(2, 0.5f), ref hits);
        Assert.Equal(new[] { -1f, 1f }, hits.Select(h => h.x));
        Assert.Equal(new[] { 3, 1 }, hits.Select(h => h.index));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CanPolySliceSplitsIntoTheKeptAndTheCutSide(bool reversed)
    {
        var hits = new List<IntersectionPoint>();
        ShapeUtils.GetIntersections(Square, new Vector2(-2, 0.5f), new Vector2(2, 0.5f), ref hits);
        IntersectionPoint a = hits[reversed ? 1 : 0], b = hits[reversed ? 0 : 1];

        Assert.True(ShapeUtils.CanPolySlice(a, b, Square, out ShapePoint[] remain, out ShapePoint[] remove, out bool inOrder));

        // The start (x = -1, edge 3) comes after the end (x = 1, edge 1) in the outline.
        Assert.Equal(reversed, inOrder);
        Assert.Equal(3f, SlashMath.PolyArea(remain), 3);
        Assert.Equal(1f, SlashMath.PolyArea(remove), 3);
        Assert.True(SlashMath.PointInPolygon(new Vector2(0, -0.5f), remain));
        Assert.True(SlashMath.PointInPolygon(new Vector2(0, 0.75f), remove));
        // The new points are marked as cut: 1 where a part's outline enters the cut, -1 where it leaves.
        Assert.Equal(new[] { 0, 0, 1, -1 }, remain.Select(p => p.cut));
        Assert.Equal(new[] { -1, 0, 0, 1 }, remove.Select(p => p.cut));
    }

    [Fact]
    public void CanPolySliceRefusesPointsOfAnotherOutline()
    {
        var hits = new List<IntersectionPoint>();
        ShapeUtils.GetIntersections(L, new Vector2(-1, 0.5f), new Vector2(3, 0.5f), ref hits);
        Assert.False(ShapeUtils.CanPolySlice(hits[0], hits[1], Square, out ShapePoint[] remain, out ShapePoint[] remove, out bool inOrder));
    }

    [Fact]
    public void PolyAreaIsTheSameEitherWayRound()
    {
        Assert.Equal(3f, SlashMath.PolyArea(L), 4);
        Assert.Equal(3f, SlashMath.PolyArea(L.Reverse().ToArray()), 4);
    }

    [Fact]
    public void PointInPolygonLeavesOutTheNotch()
    {
        Assert.True(SlashMath.PointInPolygon(new Vector2(0.5f, 1.5f), L));
        Assert.True(SlashMath.PointInPolygon(new Vector2(1.5f, 0.5f), L));
        Assert.False(SlashMath.PointInPolygon(new Vector2(1.5f, 1.5f), L));
        Assert.False(SlashMath.PointInPolygon(new Vector2(-0.5f, 0.5f), L));
    }
}
