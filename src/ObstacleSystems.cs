/*
 * Registers the shape hurt system, which switches each main shape with a ShapeHurt component
 * between Normal for IntervalTime and Hurt for Duration, timed by the time service. Each switch
 * resets StartTime and replaces EffectStatus so watchers of that component see the change. A shape
 * with a zero duration or interval is held in Hurt.
 */
using Entitas;

public class ObstacleSystems : Feature
{
    public ObstacleSystems(Contexts contexts)
    {
        Add(new ShapeHurtSystem(contexts.game));
    }
}

public class ShapeHurtSystem : IInitializeSystem, IExecuteSystem
{
    private GameContext _context;
    private ILogService _logService;
    private ITimeService _timeService;
    private IGroup<GameEntity> entitys;

    public ShapeHurtSystem(GameContext context)
    {
        _context = context;
        _logService = Services.Singleton.LogService;
        _timeService = Services.Singleton.TimeService;
    }

    public void Initialize()
    {
        entitys = _context.GetGroup(GameMatcher.AllOf(GameMatcher.MainShape, GameMatcher.ShapeHurt));
    }

    public void Execute()
    {
        foreach (GameEntity entity in entitys.GetEntities())
        {
            // A zero duration or interval marks the shape as always harmful; it skips the timed
            // switch and the other shapes are still updated.
            if (entity.shapeHurt.Duration == 0f || entity.shapeHurt.IntervalTime == 0f)
            {
                // Replacing only when the status is off avoids firing a change on every frame.
                if (!entity.effectStatus.Status)
                {
                    entity.ReplaceEffectStatus(true);
                    entity.shapeHurt.Status = ObstacleStatus.Hurt;
                    continue;
                }
                continue;
            }
            // Entitas components are class instances, so changes made through info modify the
            // ShapeHurt component in place.
            ShapeHurtComponent info = entity.shapeHurt;
            switch (info.Status)
            {
                case ObstacleStatus.Normal:
                    // Example: an interval of 2 and a duration of 1 give 2 seconds normal and 1
                    // second hurt in turn; the comparisons are strict, so each switch happens on
                    // the first frame past its limit.
                    if (_timeService.CurTime() - info.StartTime > info.IntervalTime)
                    {
                        info.StartTime = _timeService.CurTime();
                        info.Status = ObstacleStatus.Hurt;
                        _logService.Debug("enter hurt mode, time : {0}...", _timeService.CurTime());
                        entity.ReplaceEffectStatus(true);
                    }
                    break;
                case ObstacleStatus.Hurt:
                    if (_timeService.CurTime() - info.StartTime > info.Duration)
                    {
                        info.StartTime = _timeService.CurTime();
                        info.Status = ObstacleStatus.Normal;
                        _logService.Debug("enter normal mode...{0}...", _timeService.CurTime());
                        entity.ReplaceEffectStatus(false);
                    }
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
        return;
    }
}
