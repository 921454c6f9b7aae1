// Darts of the special types in a running level 1 battle (the shape spans x -2.2..2.2): dragon
// followers, doom darts and darts on paths, moved by the battle's own systems frame by frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class DartTests
{
    [Fact]
    public void ADragonFollowerFarBehindIsPulledBackToItsSpacing()
    {
        // Darts.txt: dragon 5 (radius 0.3) with followers of type 6 (radius 0.25): spacing 0.55.
        var game = Rig.Battle();
        GameEntity mother = DartCreatorUtility.CreateStandardDart(5);
        mother.ReplacePosition(new Vector2(-1.5f, -2f));
        mother.isDartMove = false;
        GameEntity follower = Rig.Darts.Single(d => d.hasDartDragonChild && d.dartDragonChild.MotherComponentID == mother.iD.ID);
        follower.ReplacePosition(new Vector2(-1.5f, 1f));
        game.Frame();
        Assert.InRange(Vector2.Distance(mother.position.Position, follower.position.Position), 0.45f, 0.65f);
        Assert.True(follower.position.Position.y > mother.position.Position.y);
    }

    [Fact]
    public void ADoomDartDestroyedAsItExplodesSpawnsNothing()
    {
        // Darts.txt: doom 3 splits into three darts of type 4 when it explodes.
        var game = Rig.Battle();
        GameEntity doom = DartCreatorUtility.CreateStandardDart(3);
        doom.dartDoom.Status = DoomDartStatus.WillExplode;
        doom.AddDestroyed(DestroyType.BombDestroy);
        game.Wait(0.1f);
        Assert.Empty(EngineLoop.Exceptions);
        Assert.DoesNotContain(Rig.Darts, d => d.dartInfo.TableID == 4);
    }

    [Fact]
    public void APathDartTouchingTheEdgeAtItsFirstPointStaysOnItsPath()
    {
        // Just turned at point 0, where its radius (0.25) reaches 0.15 past the right edge.
        var game = Rig.Battle();
        GameEntity dart = DartCreatorUtility.CreateStandardDart(10);
        dart.isDartMove = false;
        dart.ReplacePosition(new Vector2(2.1f, 0));
        dart.AddPathMove(1.5f, new List<Vector2> { new Vector2(2.1f, 0), new Vector2(0, 0) }, 0, MoveFromToStatus.From);
        game.Wait(1f);
        Assert.Empty(EngineLoop.Exceptions);
        Assert.InRange(dart.position.Position.x, 0f, 2.1f);
        Assert.Equal(0f, dart.position.Position.y, 3);
    }
}
