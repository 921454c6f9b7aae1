// Stand-in for Entitas: an entity with component slots, per-index component pools and retain counting.
using System.Collections.Generic;

namespace Entitas
{
    public class Entity : IEntity
    {
        public event EntityComponentChanged OnComponentAdded;
        public event EntityComponentChanged OnComponentRemoved;
        public event EntityComponentReplaced OnComponentReplaced;
        public event EntityEvent OnEntityReleased;
        public event EntityEvent OnDestroyEntity;

        int _creationIndex;
        bool _isEnabled;
        IComponent[] _components;
        Stack<IComponent>[] _componentPools;
        ContextInfo _contextInfo;
        IAERC _aerc;

        public int creationIndex { get { return _creationIndex; } }
        public bool isEnabled { get { return _isEnabled; } }
        public ContextInfo contextInfo { get { return _contextInfo; } }
        public int retainCount { get { return _aerc.retainCount; } }

        public void Initialize(int creationIndex, int totalComponents, Stack<IComponent>[] componentPools, ContextInfo contextInfo, IAERC aerc)
        {
            Reactivate(creationIndex);
            _components = new IComponent[totalComponents];
            _componentPools = componentPools;
            _contextInfo = contextInfo;
            _aerc = aerc;
        }

        public void Reactivate(int creationIndex)
        {
            _creationIndex = creationIndex;
            _isEnabled = true;
        }

        public void AddComponent(int index, IComponent component)
        {
            if (!_isEnabled)
            {
                // This check and the other checks in this file throw the plain EntitasException.
                // Entitas throws subclasses of it instead, such as EntityIsNotEnabledException or
                // EntityAlreadyHasComponentException. A catch block written for one of those
                // subclasses therefore never catches what this stub throws.
                throw new EntitasException("Cannot add component '" + _contextInfo.componentNames[index] + "' to " + this + "!",
                    "The entity is already destroyed.");
            }
            if (HasComponent(index))
            {
                throw new EntitasException("Cannot add component '" + _contextInfo.componentNames[index] + "' to " + this + "!",
                    "You should check if an entity already has the component before adding it or use entity.ReplaceComponent().");
            }
            _components[index] = component;
            if (OnComponentAdded != null)
            {
                OnComponentAdded(this, index, component);
            }
        }

        public void RemoveComponent(int index)
        {
            if (!_isEnabled)
            {
                throw new EntitasException("Cannot remove component '" + _contextInfo.componentNames[index] + "' from " + this + "!",
                    "The entity is already destroyed.");
            }
            if (!HasComponent(index))
            {
                throw new EntitasException("Cannot remove component '" + _contextInfo.componentNames[index] + "' from " + this + "!",
                    "You should check if an entity has the component before removing it.");
            }
            replaceComponent(index, null);
        }

        public void ReplaceComponent(int index, IComponent component)
        {
            if (!_isEnabled)
            {
                throw new EntitasException("Cannot replace component '" + _contextInfo.componentNames[index] + "' on " + this + "!",
                    "The entity is already destroyed.");
            }
            if (HasComponent(index))
            {
                replaceComponent(index, component);
            }
            else if (component != null)
            {
                AddComponent(index, component);
            }
        }

        void replaceComponent(int index, IComponent replacement)
        {
            var previousComponent = _components[index];
            if (replacement != previousComponent)
            {
                _components[index] = replacement;
                if (replacement != null)
                {
                    if (OnComponentReplaced != null)
                    {
                        OnComponentReplaced(this, index, previousComponent, replacement);
                    }
                }
                else if (OnComponentRemoved != null)
                {
                    OnComponentRemoved(this, index, previousComponent);
                }
                GetComponentPool(index).Push(previousComponent);
            }
            else if (OnComponentReplaced != null)
            {
                OnComponentReplaced(this, index, previousComponent, replacement);
            }
        }

        public IComponent GetComponent(int index)
        {
            if (!HasComponent(index))
            {
                throw new EntitasException("Cannot get component '" + _contextInfo.componentNames[index] + "' from " + this + "!",
                    "You should check if an entity has the component before getting it.");
            }
            return _components[index];
        }

        public bool HasComponent(int index)
        {
            return _components[index] != null;
        }

        public bool HasComponents(int[] indices)
        {
            foreach (var index in indices)
            {
                if (_components[index] == null)
                {
                    return false;
                }
            }
            return true;
        }

        public bool HasAnyComponent(int[] indices)
        {
            foreach (var index in indices)
            {
                if (_components[index] != null)
                {
                    return true;
                }
            }
            return false;
        }

        public void RemoveAllComponents()
        {
            for (int i = 0; i < _components.Length; i++)
            {
                if (_components[i] != null)
                {
                    replaceComponent(i, null);
                }
            }
        }

        public Stack<IComponent> GetComponentPool(int index)
        {
            var componentPool = _componentPools[index];
            if (componentPool == null)
            {
                componentPool = new Stack<IComponent>();
                _componentPools[index] = componentPool;
            }
            return componentPool;
        }

        public T CreateComponent<T>(int index) where T : new()
        {
            var componentPool = GetComponentPool(index);
            return componentPool.Count > 0 ? (T)componentPool.Pop() : new T();
        }

        public void Retain(object owner)
        {
            _aerc.Retain(owner);
        }

        public void Release(object owner)
        {
            _aerc.Release(owner);
            if (_aerc.retainCount == 0 && OnEntityReleased != null)
            {
                OnEntityReleased(this);
            }
        }

        public void Destroy()
        {
            if (!_isEnabled)
            {
                throw new EntitasException("Cannot destroy " + this + "!", "The entity is already destroyed.");
            }
            if (OnDestroyEntity != null)
            {
                OnDestroyEntity(this);
            }
        }

        // Called by the context: drops every component and every handler but the release one.
        public void InternalDestroy()
        {
            _isEnabled = false;
            RemoveAllComponents();
            OnComponentAdded = null;
            OnComponentReplaced = null;
            OnComponentRemoved = null;
            OnDestroyEntity = null;
        }

        public void RemoveAllOnEntityReleasedHandlers()
        {
            OnEntityReleased = null;
        }

        /// <summary>
        /// This stub gives only "Entity_" followed by the creation index. Entitas also lists the
        /// names of the entity's components after it.
        /// </summary>
        public override string ToString()
        {
            return "Entity_" + _creationIndex;
        }
    }

    // Retain counting that remembers its owners: retaining twice or releasing a stranger throws.
    public sealed class SafeAERC : IAERC
    {
        readonly IEntity _entity;
        readonly HashSet<object> _owners = new HashSet<object>();

        public SafeAERC(IEntity entity)
        {
            _entity = entity;
        }

        public int retainCount { get { return _owners.Count; } }

        public void Retain(object owner)
        {
            if (!_owners.Add(owner))
            {
                throw new EntitasException("'" + owner + "' cannot retain " + _entity + "!", "The entity is already retained by this object.");
            }
        }

        public void Release(object owner)
        {
            if (!_owners.Remove(owner))
            {
                throw new EntitasException("'" + owner + "' cannot release " + _entity + "!", "The entity is not retained by this object.");
            }
        }
    }
}
