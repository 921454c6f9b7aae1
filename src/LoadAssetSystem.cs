/*
 * Loads the asset named by an entity's Asset component when that component is added in the game,
 * render or gameInfo context. The entity's context is identified by comparing context names. Game
 * entities go through LoadMainAsset and the other two contexts through LoadAsset; an entity from
 * any other context is skipped.
 */
using System.Collections.Generic;
using Entitas;

public class LoadAssetSystem : MultiReactiveSystem<IViewEntity, Contexts>, IInitializeSystem
{
    private readonly Contexts _contexts;
    private readonly IResourceService _resourceService;

    public LoadAssetSystem(Contexts contexts, IResourceService resourceService) : base(contexts)
    {
        _contexts = contexts;
        _resourceService = resourceService;
    }

    public void Initialize()
    {
    }

    protected override void Execute(List<IViewEntity> entities)
    {
        foreach (var e in entities)
        {
            if (e.contextInfo.name == _contexts.render.contextInfo.name)
            {
                _resourceService.LoadAsset(_contexts.render, e, (e as IAssetEntity).asset.AssetName);
            }
            else if (e.contextInfo.name == _contexts.game.contextInfo.name)
            {
                _resourceService.LoadMainAsset(_contexts.game, e, (e as IAssetEntity).asset.AssetName);
            }
            else if (e.contextInfo.name == _contexts.gameInfo.contextInfo.name)
            {
                _resourceService.LoadAsset(_contexts.gameInfo, e, (e as IAssetEntity).asset.AssetName);
            }
        }
    }

    protected override bool Filter(IViewEntity entity)
    {
        // Entities that lost their asset after being collected are dropped.
        return (entity as IAssetEntity).hasAsset;
    }

    protected override ICollector[] GetTrigger(Contexts contexts)
    {
        return new ICollector[]
        {
            contexts.game.CreateCollector(GameMatcher.Asset),
            contexts.render.CreateCollector(RenderMatcher.Asset),
            contexts.gameInfo.CreateCollector(GameInfoMatcher.Asset)
        };
    }
}
