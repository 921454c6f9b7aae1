/*
 * Each frame, updates the rotation angle of every PathInfo entity and rebuilds its world shape.
 * The original vertices are rotated by the total angle and offset by the entity's position.
 */
using Entitas;
using iSlash;

public class ShapeRotateSystem : IInitializeSystem, IExecuteSystem
{
    private Contexts _contexts;
    private IGroup<GameEntity> _moveEntities;
    private ITimeService _timeService;

    public ShapeRotateSystem(Contexts contexts, ITimeService service)
    {
        _timeService = service;
        _contexts = contexts;
    }

    public void Initialize()
    {
        _moveEntities = _contexts.game.GetGroup(GameMatcher.PathInfo);
    }

    public void Execute()
    {
        foreach (GameEntity entity in _moveEntities.GetEntities())
        {
            UpdatePosition(entity);
        }
    }

    private void UpdatePosition(GameEntity entity)
    {
        float value = entity.rotate.Value;
        // Clockwise turns subtract and counter-clockwise turns add: a RotateValue of 90 over a
        // 0.02 frame changes the angle by 1.8. Other types keep the angle but still follow the
        // position.
        if (entity.pathInfo.Type == RotateType.RotateCCW || entity.pathInfo.Type == RotateType.RotateCW)
        {
            value +=
                _timeService.DeltaTime() *
                entity.pathInfo.RotateValue *
                (entity.pathInfo.Type == RotateType.RotateCW ? -1 : 1);
        }
        for (int i = 0; i < entity.mainShape.OriginVetices.Length; i++)
        {
            entity.shapeInfo.shapes[i] =
                 entity.mainShape.OriginVetices[i].Rotate(value) + entity.position.Position;
        }
        entity.ReplaceRotate(value);
    }
}
