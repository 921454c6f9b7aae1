/*
 * Base view for items, binding a Unity GameObject to a GameEntity. Link ties the two together and
 * subscribes to the entity's destroyed and teardown events. Either event removes both listeners,
 * then Destroyed unlinks and destroys the GameObject. Subclasses can override each step.
 */
using UnityEngine;
using Entitas;
using Entitas.Unity;

public abstract class AbstractItemView : MonoBehaviour , IView
	,IGameDestroyedListener,IGameTeardownListener{

	protected AbstractItemView(){
		
	}

    public virtual void Link(IEntity entity, IContext context)
    {
        GameEntity gameEntity = (GameEntity)entity;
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
        entity.RemoveGameDestroyedListener(this,true);
        entity.RemoveGameTeardownListener(this,true); 
        Destroyed();
    }

    public virtual void OnTeardown(GameEntity entity)
    {
        entity.RemoveGameDestroyedListener(this,true);
        entity.RemoveGameTeardownListener(this,true); 
        Destroyed();
    }

}
