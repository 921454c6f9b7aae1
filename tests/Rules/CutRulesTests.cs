// The cut rules of CheckIntersectionSystem, played on level 1 (4.4 x 6 rectangle, still darts at
// (0, 0.7) and (0, -0.7)) with swipes across the whole shape.
using System.Linq;
using iSlash;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class CutRulesTests
{
    [Fact]
    public void ACutRemovesTheSideWithoutDarts()
    {
        var game = Rig.Battle();
        Rig.Drag(game, new Vector2(-3, -2), new Vector2(3, -2));
        Assert.Equal(5f / 6f, Rig.AreaLeft, 2);
        Assert.All(Rig.Darts, d => Assert.True(SlashMath.PointInPolygon(d.position.Position, Rig.Main.shapeInfo.shapes)));
    }

    [Fact]
    public void DartsOnBothSidesBlockTheCut()
    {
        var game = Rig.Battle();
        Rig.Drag(game, new Vector2(-3, 0), new Vector2(3, 0));
        Assert.Equal(1f, Rig.AreaLeft, 3);
        Assert.Equal(TipsType.Waringline, Rig.Info.gameTips.TipInfo.ShowType);
    }

    [Theory]
    [InlineData(4.0f, 1f)]
    [InlineData(3.8f, 0.98f / 26.4f)]
    public void ACutThatWouldLeaveUnderThreePercentIsRefused(float lineSum, float areaLeft)
    {
        // Both darts go to the top-right corner; the swipe x + y = lineSum would keep only the corner
        // triangle: 0.72 (2.7% of 26.4) for 4.0, 0.98 (3.7%) for 3.8.
        var game = Rig.Battle();
        Rig.Darts[0].ReplacePosition(new Vector2(2.1f, 2.9f));
        Rig.Darts[1].ReplacePosition(new Vector2(1.8f, 2.8f));
        Rig.Drag(game, new Vector2(lineSum - 3.5f, 3.5f), new Vector2(2.7f, lineSum - 2.7f));
        Assert.Equal(areaLeft, Rig.AreaLeft, 3);
    }

    [Theory]
    [InlineData(1, 5f / 6f)]
    [InlineData(7, 1f)]
    public void ASwipeLongerThanASecondInsideTheShapeIsCancelled(int detours, float areaLeft)
    {
        // Each detour inside the shape takes 8 frames of 0.02 s.
        var game = Rig.Battle();
        var path = new System.Collections.Generic.List<Vector2> { new Vector2(-3, -2), new Vector2(-1, -2) };
        for (int i = 0; i < detours; i++)
        {
            path.Add(new Vector2(-1, i % 2 == 0 ? -1.8f : -2f));
        }
        path.Add(new Vector2(3, -2));
        Rig.Drag(game, path.ToArray());
        Assert.Equal(areaLeft, Rig.AreaLeft, 2);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnUnboundObstacleOnTheChordBlocksUnlessTheFireBladeIsOn(bool fireBlade)
    {
        // The finger goes round the obstacle (y -2.3..-1.5); the chord from entry to exit is y = -1.6.
        var game = Rig.Battle();
        Rig.AddObstacle(2, new Vector2(0, -1.9f));
        game.Wait(0.2f);
        Rig.Game.isItemPowerBlade = fireBlade;
        Rig.Drag(game, new Vector2(-3, -2), new Vector2(-1, -1), new Vector2(1, -1), new Vector2(3, -2));
        Assert.Equal(fireBlade ? 1f - 1.4f / 6f : 1f, Rig.AreaLeft, 2);
    }

    [Fact]
    public void BoundObstaclesAndFencesOnTheCutAwayPartGoWithIt()
    {
        var game = Rig.Battle();
        Rig.AddObstacle(1, new Vector2(0, -2.5f));
        Rig.AddObstacle(1, new Vector2(1.5f, 1.5f));
        GameEntity pod1 = Rig.Game.CreateEntity(), pod2 = Rig.Game.CreateEntity();
        pod1.AddPosition(new Vector2(-1.5f, -2.5f));
        pod1.AddID(pod1.creationIndex);
        pod2.AddPosition(new Vector2(-1f, -2.5f));
        pod2.AddID(pod2.creationIndex);
        Rig.Game.CreateEntity().AddElectric(pod1.iD.ID, pod2.iD.ID);
        game.Wait(0.2f);
        Rig.Drag(game, new Vector2(-3, -2), new Vector2(3, -2));
        Assert.Equal(5f / 6f, Rig.AreaLeft, 2);
        // Destroyed entities go back to the pool, so what is left is looked up afresh.
        Assert.Equal(new[] { new Vector2(1.5f, 1.5f) }, Rig.Game.GetEntities(GameMatcher.ObstacleInfo).Select(o => o.position.Position));
        Assert.Empty(Rig.Game.GetEntities(GameMatcher.Electric));
    }

    [Fact]
    public void TheFireBladeCutsABoundObstacleAlongWithTheShape()
    {
        // The obstacle (0.8 x 0.8 around (0, -2)) keeps its half inside the shape that is left.
        var game = Rig.Battle();
        GameEntity obstacle = Rig.AddObstacle(1, new Vector2(0, -2));
        game.Wait(0.2f);
        Rig.Game.isItemPowerBlade = true;
        Rig.Drag(game, new Vector2(-3, -2), new Vector2(3, -2));
        Assert.Equal(5f / 6f, Rig.AreaLeft, 2);
        Assert.Equal(0.32f, SlashMath.PolyArea(obstacle.shapeInfo.shapes), 3);
        Assert.True(obstacle.shapeInfo.shapes.All(p => p.y >= -2.0001f));
    }
}
