using Entitas;
using iSlash;
using UnityEngine;

/// <summary>
/// Moves free darts by their velocity and bounces them off the main shape's outline and, unless they
/// ignore obstacles, off the obstacles.
/// </summary>
public class DartMoveSystem : IInitializeSystem, IExecuteSystem
{
    private GameContext _context;
    private ITimeService _timeService;
    private IGroup<GameEntity> _darts;
    private IGroup<GameEntity> _obstacles;

    public DartMoveSystem(GameContext context, ITimeService timeService)
    {
        _context = context;
        _timeService = timeService;
    }

    public void Initialize()
    {
        _darts = _context.GetGroup(GameMatcher.AllOf(GameMatcher.DartMove, GameMatcher.DartInfo, GameMatcher.Velocity, GameMatcher.Position));
        _obstacles = _context.GetGroup(GameMatcher.AllOf(GameMatcher.ObstacleInfo, GameMatcher.ShapeInfo));
    }

    public void Execute()
    {
        GameEntity main = _context.GetGroup(GameMatcher.MainInfo).GetSingleEntity();
        float dt = _timeService.DeltaTime();
        foreach (var dart in _darts.GetEntities())
        {
            Vector2 pos = dart.position.Position + dart.velocity.Value * dt;
            Vector2 velocity = dart.velocity.Value;
            float radius = dart.dartInfo.Radius;
            Bounce(main.shapeInfo.shapes, radius, ref pos, ref velocity);
            if (!dart.isDartIgnoreObstacle)
            {
                foreach (var obstacle in _obstacles.GetEntities())
                {
                    Bounce(obstacle.shapeInfo.shapes, radius, ref pos, ref velocity);
                }
            }
            dart.ReplaceVelocity(velocity);
            dart.ReplacePosition(pos);
        }
    }

    /// <summary>
    /// The push vector points from the dart into the touched edge: the dart is moved back by it and
    /// its velocity is mirrored when it heads into the edge.
    /// </summary>
    private static void Bounce(ShapePoint[] shapes, float radius, ref Vector2 pos, ref Vector2 velocity)
    {
        float tempDis = 0f;
        Vector2 faceVec = Vector2.zero;
        SlashMath.CircleSegmentIntersectionVector(shapes, true, pos, radius, ref tempDis, ref faceVec);
        if (faceVec.x == 0 && faceVec.y == 0)
        {
            return;
        }
        pos -= faceVec;
        Vector2 normal = faceVec.normalized;
        float dot = Vector2.Dot(velocity, normal);
        if (dot > 0)
        {
            velocity -= 2 * dot * normal;
        }
    }
}
