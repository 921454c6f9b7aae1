/*
 * Shows a render entity's effect at its position and heading, at the shared effect depth. Teardown
 * removes the object at once. Destruction instead unlinks it and leaves it in place until a
 * TimeRemover set to 5 destroys it. Subclasses extend Link.
 */
using UnityEngine;

public class EffectView : MonoBehaviour,IView,IRenderTeardownListener,IRenderDestroyedListener {
    public virtual void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        gameObject.Link(entity, context);
        RenderEntity renderEntity = (RenderEntity)entity;
        renderEntity.AddRenderTeardownListener(this);
        renderEntity.AddRenderDestroyedListener(this);

        Vector2 position = renderEntity.position.Position;
        transform.position = new Vector3(position.x, position.y, ZCollection.EffectZ);
        if (renderEntity.hasHeading)
        {
            // Rotation about z is the heading plus 90, e.g. heading 0 gives 90.
            transform.localRotation = Quaternion.Euler(0, 0, renderEntity.heading.Value + 90);
        }
    }

    public virtual void OnDestroyed(RenderEntity entity,DestroyType type)
    {
        // Listeners are removed and the link broken first, so no further events reach the object
        // while it lingers.
        entity.RemoveRenderDestroyedListener(this, true);
        entity.RemoveRenderTeardownListener(this, true);
        gameObject.Unlink();

        //延迟几秒钟销毁GameObject

        var timeRemover = gameObject.AddComponent<TimeRemover>();
        timeRemover.Duration = 5;
        timeRemover.Handler += Destroyed;
    }
    
    protected void Destroyed()
    {
        Destroy(this.gameObject);
    }

    public void OnTeardown(RenderEntity entity)
    {
        entity.RemoveRenderDestroyedListener(this, true);
        entity.RemoveRenderTeardownListener(this, true);
        gameObject.Unlink();
        Destroyed();
    }
}
