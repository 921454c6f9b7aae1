// Stand-in for Entitas.Unity and Entitas.VisualDebugging.Unity: EntityLink ties a GameObject to the
// entity it shows, retaining the entity while linked; DebugSystems carries its scene object.
using Entitas;
using UnityEngine;

namespace Entitas.Unity
{
    public class EntityLink : MonoBehaviour
    {
        IEntity _entity;
        IContext _context;

        public IEntity entity { get { return _entity; } }
        public IContext context { get { return _context; } }

        public void Link(IEntity entity, IContext context)
        {
            if (_entity != null)
            {
                throw new System.Exception("EntityLink is already linked to " + _entity + "!");
            }
            _entity = entity;
            _context = context;
            _entity.Retain(this);
        }

        public void Unlink()
        {
            if (_entity == null)
            {
                throw new System.Exception("EntityLink is already unlinked!");
            }
            _entity.Release(this);
            _entity = null;
            _context = null;
        }
    }
}

namespace Entitas.VisualDebugging.Unity
{
    public class DebugSystems : Systems
    {
        public GameObject gameObject { get; protected set; }
    }
}

// The callers reach these without a using directive, so they live in the global namespace.
public static class EntityLinkExtension
{
    public static Entitas.Unity.EntityLink GetEntityLink(this GameObject gameObject)
    {
        return gameObject.GetComponent<Entitas.Unity.EntityLink>();
    }

    public static Entitas.Unity.EntityLink Link(this GameObject gameObject, IEntity entity, IContext context)
    {
        var link = gameObject.GetEntityLink();
        if (link == null)
        {
            link = gameObject.AddComponent<Entitas.Unity.EntityLink>();
        }
        link.Link(entity, context);
        return link;
    }

    public static void Unlink(this GameObject gameObject)
    {
        gameObject.GetEntityLink().Unlink();
    }
}
