using Entitas;

/// <summary>
/// The input Clean entity ends the battle: every entity gets Teardown so that the event systems, which
/// run next, tell the views to remove themselves. The entities stay, so that view updates later in
/// that frame still find them, until the next level build clears them.
/// </summary>
public class CleanSystem : IExecuteSystem
{
    private Contexts _contexts;
    private IGroup<InputEntity> _cleans;

    public CleanSystem(Contexts contexts)
    {
        _contexts = contexts;
        _cleans = contexts.input.GetGroup(InputMatcher.Clean);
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
