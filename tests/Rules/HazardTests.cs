// Losing and the shield in CheckSlashInfoSystem: a swipe that touches a dart that cannot be cut, an
// electric fence or a burning obstacle edge loses the battle, unless a shield takes the hit; an
// obstacle with no interval (ShapeHurtSystem) burns all the time.
using UnityEngine;
using Xunit;

[Collection("Game")]
public class HazardTests
{
    [Theory]
    [InlineData("dart", 0)]
    [InlineData("dart", 1)]
    [InlineData("fence", 0)]
    [InlineData("fence", 1)]
    [InlineData("fire", 0)]
    [InlineData("fire", 1)]
    public void AHazardHitLosesUnlessAShieldTakesIt(string hazard, int shields)
    {
        // The returned launcher drives the battle by frames, waits and drags.
        var game = Rig.Battle();
        if (hazard == "fence")
        {
            // Each pod needs an ID component before AddElectric reads pod.iD.ID, which links the
            // fence to its two pods by id.
            GameEntity pod1 = Rig.Game.CreateEntity(), pod2 = Rig.Game.CreateEntity();
            pod1.AddPosition(new Vector2(-1, -2));
            pod1.AddID(pod1.creationIndex);
            pod2.AddPosition(new Vector2(1, -2));
            pod2.AddID(pod2.creationIndex);
            Rig.Game.CreateEntity().AddElectric(pod1.iD.ID, pod2.iD.ID);
        }
        if (hazard == "fire")
        {
            GameEntity obstacle = Rig.AddObstacle(2, new Vector2(0, -2));
            obstacle.AddShapeHurt(1, 100, -100, ObstacleStatus.Normal);
            // The effect status starts off, so a test can see the hurt system switch it on.
            obstacle.AddEffectStatus(false);
        }
        if (shields > 0)
        {
            // The shield count is what the hit consumes; one shield ends at zero.
            Contexts.sharedInstance.gameInfo.CreateEntity().AddItemShield(true, shields);
        }
        game.Wait(0.2f);

        // The dart swipe runs along y = -0.7, while the fire swipe runs along the obstacle's row
        // at y = -2.
        float y = hazard == "dart" ? -0.7f : -2f;
        if (hazard == "fence")
        {
            // The fence lies horizontally between (-1,-2) and (1,-2), so this vertical swipe at x
            // = 0 crosses it.
            Rig.Drag(game, new Vector2(0, -3.5f), new Vector2(0, -1.4f));
        }
        else
        {
            Rig.Drag(game, new Vector2(-3, y), new Vector2(3, y));
        }

        if (shields == 0)
        {
            // Either state counts as lost, so the check does not depend on how far the losing
            // sequence has gone.
            Assert.Contains(Rig.State, new[] { BattleState.Battle_Lose, BattleState.Battle_PreEnd });
        }
        else
        {
            Assert.Equal(BattleState.Battle_Running, Rig.State);
            Assert.Equal(0, Contexts.sharedInstance.gameInfo.itemShield.Count);
        }
        // No area is cut in either case: the hit ends the swipe even when a shield absorbs it. The
        // third argument compares to 3 decimals.
        Assert.Equal(1f, Rig.AreaLeft, 3);
    }

    [Fact]
    public void AnObstacleWithNoIntervalBurnsEveryFrame()
    {
        var game = Rig.Battle();
        GameEntity obstacle = Rig.AddObstacle(2, new Vector2(0, -2));
        obstacle.AddShapeHurt(0, 0, 0, ObstacleStatus.Normal);
        obstacle.AddEffectStatus(false);
        // Status is checked after every single frame, not only after some time has passed.
        for (int i = 0; i < 3; i++)
        {
            game.Frame();
            Assert.True(obstacle.effectStatus.Status);
        }
    }

    [Fact]
    public void APlainObstacleEdgeOnlyStopsTheSwipe()
    {
        var game = Rig.Battle();
        Rig.AddObstacle(2, new Vector2(0, -2));
        game.Wait(0.2f);
        // This obstacle has no ShapeHurt, so crossing it only counts a sliced obstacle.
        Rig.Drag(game, new Vector2(-3, -2), new Vector2(3, -2));
        Assert.Equal(BattleState.Battle_Running, Rig.State);
        Assert.Equal(1f, Rig.AreaLeft, 3);
        Assert.Equal(1, BralaVik.Logic.Statistics.instance.SliceObstacleCount);
    }

    [Fact]
    public void ASwipeStartedInsideTheShapeDoesNothing()
    {
        var game = Rig.Battle();
        // Both drags start inside the 4.4-wide level 1 shape, at (-1,-0.7) and (0,-2), so neither
        // cuts anything.
        Rig.Drag(game, new Vector2(-1, -0.7f), new Vector2(3, -0.7f));
        Assert.Equal(BattleState.Battle_Running, Rig.State);
        Rig.Drag(game, new Vector2(0, -2), new Vector2(3, -2));
        Assert.Equal(1f, Rig.AreaLeft, 3);
    }
}
