using System.Collections.Generic;
using Entitas;
using UnityEngine;

/// <summary>
/// The transform item: a dart marked DardToBamboo is replaced by a dart of the given table id at the
/// same place, heading the same way and keeping its ID so that followers still find it.
/// </summary>
public class DardToBambooSystem : ReactiveSystem<GameEntity>
{
    private Contexts _contexts;

    public DardToBambooSystem(Contexts contexts) : base(contexts.game)
    {
        _contexts = contexts;
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
    {
        return context.CreateCollector(GameMatcher.DardToBamboo.Added());
    }

    protected override bool Filter(GameEntity entity)
    {
        return entity.hasDardToBamboo && entity.hasDartInfo && !entity.hasDestroyed;
    }

    protected override void Execute(List<GameEntity> entities)
    {
        foreach (var old in entities)
        {
            GameEntity dart = DartCreatorUtility.CreateStandardDart(old.dardToBamboo.TableID);
            dart.dartInfo.Hierarchy = old.dartInfo.Hierarchy;
            dart.ReplacePosition(old.position.Position);
            Vector2 dir = old.velocity.Value.sqrMagnitude > 0 ? old.velocity.Value.normalized : dart.velocity.Value.normalized;
            dart.ReplaceVelocity(dir * dart.dartInfo.Speed);
            int id = old.iD.ID;
            old.RemoveID();
            dart.ReplaceID(id);

            RenderEntity effect = _contexts.render.CreateEntity();
            effect.AddAsset("P_Transform");
            effect.AddPosition(old.position.Position);
            effect.AddDestroyFrame(2);
            old.AddDestroyed(DestroyType.NormalDestroy);
        }
    }
}
