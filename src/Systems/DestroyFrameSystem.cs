/*
 * Gives entities a lifetime counted in Execute calls. Each call lowers DestroyFrame by one; when
 * the value is 1 or less, the component is removed, which takes the entity out of the group, and
 * Destroyed is added. The render loop repeats the game loop for the render context.
 */
using Entitas;

/// <summary>
/// Counts down DestroyFrame on game and render entities and marks them Destroyed once it runs out.
/// </summary>
public class DestroyFrameSystem : IExecuteSystem
{
    private IGroup<GameEntity> _games;
    private IGroup<RenderEntity> _renders;

    public DestroyFrameSystem(Contexts contexts)
    {
        _games = contexts.game.GetGroup(GameMatcher.DestroyFrame);
        _renders = contexts.render.GetGroup(RenderMatcher.DestroyFrame);
    }

    public void Execute()
    {
        foreach (var e in _games.GetEntities())
        {
            // A value of 3 becomes 2, then 1, and the entity is marked on the third call; a value
            // of 0 or below is marked on the first.
            if (e.destroyFrame.Value > 1)
            {
                e.ReplaceDestroyFrame(e.destroyFrame.Value - 1);
            }
            else
            {
                e.RemoveDestroyFrame();
                // An entity already destroyed another way keeps its existing DestroyType.
                if (!e.hasDestroyed)
                {
                    e.AddDestroyed(DestroyType.NormalDestroy);
                }
            }
        }
        foreach (var e in _renders.GetEntities())
        {
            if (e.destroyFrame.Value > 1)
            {
                e.ReplaceDestroyFrame(e.destroyFrame.Value - 1);
            }
            else
            {
                e.RemoveDestroyFrame();
                if (!e.hasDestroyed)
                {
                    e.AddDestroyed(DestroyType.NormalDestroy);
                }
            }
        }
    }
}
