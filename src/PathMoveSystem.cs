/*
 * Moves entities back and forth between the points of their path at the path speed, and bounces
 * them off the main shape. Each frame a circle at the entity's position is tested against the main
 * entity's shape edges; on contact the direction flips and the entity is pushed out. Reaching the
 * target point moves the target one index along, or flips direction at either end. MoveTowards
 * then steps toward the target without passing it.
 */
using System.Collections.Generic;
using Entitas;
using iSlash;
using UnityEngine;

public class PathMoveSystem : IInitializeSystem, IExecuteSystem
{
    private GameContext context;
    private GameEntity _main;
    private ITimeService _timeService;
    private IGroup<GameEntity> entitys;

    public PathMoveSystem(GameContext context)
    {
        this.context = context;
        _timeService = Services.Singleton.TimeService;
    }

    public void Initialize()
    {
        // The single MainInfo entity is looked up once, so it must exist before Initialize runs.
        _main = context.GetGroup(GameMatcher.MainInfo).GetSingleEntity();
        entitys = context.GetGroup(GameMatcher.AllOf(GameMatcher.PathMove, GameMatcher.Position));
    }

    public void Execute()
    {
        foreach (var item in entitys.GetEntities())
        {
            PathMoveComponent pathMove = item.pathMove;
            PositionComponent positionComp = item.position;
            Vector2 nowPos = positionComp.Position;
            Vector2 faceVec = Vector2.zero;
            float tempDis = 0.1f;
            float radius = 0.45f;
            if (item.hasDartInfo)
            {
                radius = item.dartInfo.Radius;
            }
            else if (item.hasElectricPod)
            {
                radius = item.electricPod.radius;
            }
            SlashMath.CircleSegmentIntersectionVector(_main.shapeInfo.shapes, true, item.position.Position, radius,
                ref tempDis, ref faceVec);
            // A non-zero push vector means the entity overlaps a shape edge. It turns around, its
            // target staying on the path at either end, and is moved back out by that vector.
            if (faceVec.x != 0 || faceVec.y != 0)
            {
                if (pathMove.Status == MoveFromToStatus.From)
                {
                    item.pathMove.CurrTargetPathIndex = Mathf.Max(0, item.pathMove.CurrTargetPathIndex - 1);
                    item.pathMove.Status = MoveFromToStatus.To;
                }
                else
                {
                    item.pathMove.CurrTargetPathIndex = Mathf.Min(pathMove.Path.Count - 1, item.pathMove.CurrTargetPathIndex + 1);
                    item.pathMove.Status = MoveFromToStatus.From;
                }
                nowPos -= faceVec;
            }
            List<Vector2> path = pathMove.Path;

            if (pathMove.Status == MoveFromToStatus.From)
            {
                // The arrival check uses the stored position, not the pushed-out one. Exact
                // arrival happens because MoveTowards stops on the target.
                if (positionComp.Position == path[pathMove.CurrTargetPathIndex])
                {
                    // Example: with three points, reaching target 2 flips the status to To; on the
                    // next frame, still at point 2, the target drops to 1.
                    if (pathMove.CurrTargetPathIndex == path.Count - 1)
                    {
                        item.pathMove.Status = MoveFromToStatus.To;
                    }
                    else
                    {
                        item.pathMove.CurrTargetPathIndex += 1;
                    }
                }
            }
            else
            {
                if (positionComp.Position == path[pathMove.CurrTargetPathIndex])
                {
                    if (pathMove.CurrTargetPathIndex == 0)
                    {
                        item.pathMove.Status = MoveFromToStatus.From;
                    }
                    else
                    {
                        item.pathMove.CurrTargetPathIndex -= 1;
                    }
                }
            }
            // The step length is speed times frame time, e.g. 2 × 0.02 = 0.04.
            item.ReplacePosition(Vector3.MoveTowards(nowPos, path[pathMove.CurrTargetPathIndex],
                pathMove.Speed * _timeService.DeltaTime()));
        }

    }
}
