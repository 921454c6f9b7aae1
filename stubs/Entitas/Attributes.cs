// Stand-in for Entitas.CodeGeneration.Attributes: the attributes that mark components for the
// code generator. They carry their arguments and do nothing else.
namespace Entitas.CodeGeneration.Attributes
{
    public class ContextAttribute : System.Attribute
    {
        public readonly string contextName;

        public ContextAttribute(string contextName)
        {
            this.contextName = contextName;
        }
    }

    public class UniqueAttribute : System.Attribute
    {
    }

    public enum EventTarget
    {
        Any,
        Self
    }

    public class EventAttribute : System.Attribute
    {
        public readonly EventTarget eventTarget;

        public EventAttribute(EventTarget eventTarget)
        {
            this.eventTarget = eventTarget;
        }
    }

    public class PrimaryEntityIndexAttribute : System.Attribute
    {
    }

    public class EntityIndexAttribute : System.Attribute
    {
    }
}
