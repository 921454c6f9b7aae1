/*
 * Asks the game service to refresh the UI whenever an obstacle or dart gains or loses its info
 * component. Filter accepts every collected entity, so one notification is sent per non-empty
 * batch. TearDown deactivates the system.
 */
using Entitas;
using System.Collections.Generic;

public class CollectDestroySystem : ReactiveSystem<GameEntity>, ITearDownSystem
{
    private IGameService _gameService;
    public CollectDestroySystem(IContext<GameEntity> context)
        : base(context)
    {
        _gameService = Services.Singleton.GameService;
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
    {
        return context.CreateCollector<GameEntity>(
            GameMatcher.ObstacleInfo.AddedOrRemoved(),
            GameMatcher.DartInfo
                .AddedOrRemoved());
    }

    protected override bool Filter(GameEntity entity)
    {
        return true;
    }

    protected override void Execute(List<GameEntity> entities)
    {
        if (entities.Count > 0)
            _gameService.NotifyUpdateUI();
    }

    public void TearDown()
    {
        base.Deactivate();
    }
}
