using System.Collections.Generic;
using Entitas;

/// <summary>
/// Destroys the entities marked Destroyed once their listeners (the views) have run: the cleanup
/// pass notes them after the event systems, and the next frame's first pass destroys them, when the
/// views' own GameObjects are gone and no view Update can reach a destroyed entity any more.
/// </summary>
public class DestroyedSystem : IExecuteSystem, ICleanupSystem
{
    private IGroup<GameEntity> _games;
    private IGroup<RenderEntity> _renders;
    private List<GameEntity> _pendingGames = new List<GameEntity>();
    private List<RenderEntity> _pendingRenders = new List<RenderEntity>();

    public DestroyedSystem(Contexts contexts)
    {
        _games = contexts.game.GetGroup(GameMatcher.Destroyed);
        _renders = contexts.render.GetGroup(RenderMatcher.Destroyed);
    }

    public void Execute()
    {
        foreach (var e in _pendingGames)
        {
            if (e.isEnabled && e.hasDestroyed)
            {
                e.Destroy();
            }
        }
        foreach (var e in _pendingRenders)
        {
            if (e.isEnabled && e.hasDestroyed)
            {
                e.Destroy();
            }
        }
        _pendingGames.Clear();
        _pendingRenders.Clear();
    }

    public void Cleanup()
    {
        _pendingGames.AddRange(_games.GetEntities());
        _pendingRenders.AddRange(_renders.GetEntities());
    }
}
