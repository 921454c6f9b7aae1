/*
 * Base Unity view that ties a GameObject to a GameEntity and removes it when the entity reports
 * destruction or teardown. Link registers the view as both listeners; either callback unregisters
 * both, then Destroyed unlinks and destroys the GameObject.
 */
using UnityEngine;
using Entitas;
using Entitas.Unity;
using FlyMyCppForUnity;


public abstract class AbstractView: MonoBehaviour, IView, IGameDestroyedListener, IGameTeardownListener
{
    public virtual void Link(IEntity entity, IContext context)
    {
        var gameEntity = (GameEntity)entity;
        gameObject.Link(gameEntity, context);
        gameEntity.AddGameDestroyedListener(this);
        gameEntity.AddGameTeardownListener(this);
    }

    public virtual void Destroyed()
    {
        gameObject.Unlink();
        Destroy(gameObject);
    }

    public virtual void OnDestroyed(GameEntity entity, DestroyType type)
    {
        entity.RemoveGameDestroyedListener(this, true);
        entity.RemoveGameTeardownListener(this, true);
        Destroyed();
    }

    public virtual void OnTeardown(GameEntity entity)
    {
        entity.RemoveGameDestroyedListener(this, true);
        entity.RemoveGameTeardownListener(this, true);
        Destroyed();
    }
}
