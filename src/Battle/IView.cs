/*
 * Lets a view object be linked to an Entitas entity and the context holding it.
 */
using Entitas;

public interface IView
{
    void Link(IEntity entity, IContext context);
}
