/*
 * Deformation view with no behaviour of its own. Each override forwards straight to AbstractView,
 * so linking and destruction work exactly as in that base class.
 */
using UnityEngine;

public class DeformationView : AbstractView {

    public DeformationView()
    {

    }

    public override void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        base.Link(entity,context);
    }

    public override void Destroyed()
    {
        base.Destroyed();
    }

    public override void OnDestroyed(GameEntity entity, DestroyType type)
    {
        base.OnDestroyed(entity, type);
    }

    public override void OnTeardown(GameEntity entity)
    {
        base.OnTeardown(entity);
    }
}
