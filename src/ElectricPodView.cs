/*
 * Follows a game entity's position at z -1. When the entity is destroyed or torn down, it removes
 * its three listeners and destroys the GameObject. Both events are handled the same way.
 */
using UnityEngine;

public class ElectricPodView : MonoBehaviour, IView,IGamePositionListener, IGameDestroyedListener,IGameTeardownListener
{

    GameEntity entity;

    public virtual void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        gameObject.Link(entity, context);
        GameEntity gameEntity = (GameEntity)entity;
        this.entity = gameEntity;
        gameEntity.AddGamePositionListener(this);
        gameEntity.AddGameDestroyedListener(this);
        gameEntity.AddGameTeardownListener(this);
        
        // First placement uses the component value directly; only later position events pin z to
        // -1.
        transform.position = gameEntity.position.Position;
     
    }

    public virtual void OnPosition(GameEntity entity, Vector2 value)
    {
        transform.position = new Vector3(value.x, value.y,-1);
    }

    protected void Destroyed()
    {
        // Unlink runs before Destroy in both handlers' shared path.
        gameObject.Unlink();
        Destroy(this.gameObject);
    }

    public void OnTeardown(GameEntity entity)
    {
        entity.RemoveGameDestroyedListener(this, true);
        entity.RemoveGamePositionListener(this, true);
        entity.RemoveGameTeardownListener(this, true);
        Destroyed();
    }

    public void OnDestroyed(GameEntity entity, DestroyType type)
    {
        entity.RemoveGameDestroyedListener(this, true);
        entity.RemoveGamePositionListener(this, true);
        entity.RemoveGameTeardownListener(this, true);
        Destroyed();
    }
}
