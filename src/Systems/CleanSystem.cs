using Entitas;

/// <summary>
/// The input Clean entity ends the battle: every entity gets Teardown so that the event systems tell
/// the views to remove themselves. The entities stay until the next battle starts, so that view
/// updates later in the last frame still find them, and are destroyed before its level is built.
/// </summary>
public class CleanSystem : IInitializeSystem, IExecuteSystem
{
    private Contexts _contexts;
    private IGroup<InputEntity> _cleans;

    public CleanSystem(Contexts contexts)
    {
        _contexts = contexts;
        _cleans = contexts.input.GetGroup(InputMatcher.Clean);
    }

    public void Initialize()
    {
        foreach (var e in _contexts.game.GetEntities())
        {
            e.Destroy();
        }
        foreach (var e in _contexts.render.GetEntities())
        {
            e.Destroy();
        }
        foreach (var e in _contexts.gameInfo.GetEntities())
        {
            e.Destroy();
        }
        foreach (var e in _contexts.input.GetEntities())
        {
            e.Destroy();
        }
    }

    public void Execute()
    {
        if (_cleans.count == 0)
        {
            return;
        }
        foreach (var e in _contexts.game.GetEntities())
        {
            e.isTeardown = true;
        }
        foreach (var e in _contexts.render.GetEntities())
        {
            e.isTeardown = true;
        }
        foreach (var e in _contexts.gameInfo.GetEntities())
        {
            e.isTeardown = true;
        }
    }
}
