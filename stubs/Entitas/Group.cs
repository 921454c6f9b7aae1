// Stand-in for Entitas: a group holds the entities of a context that match its matcher.
using System.Collections.Generic;

namespace Entitas
{
    public class Group<TEntity> : IGroup<TEntity> where TEntity : class, IEntity
    {
        public event GroupChanged<TEntity> OnEntityAdded;
        public event GroupChanged<TEntity> OnEntityRemoved;
        public event GroupUpdated<TEntity> OnEntityUpdated;

        readonly IMatcher<TEntity> _matcher;
        readonly HashSet<TEntity> _entities = new HashSet<TEntity>(EntityEqualityComparer<TEntity>.comparer);
        TEntity[] _entitiesCache;
        TEntity _singleEntityCache;

        public Group(IMatcher<TEntity> matcher)
        {
            _matcher = matcher;
        }

        public int count { get { return _entities.Count; } }

        public void HandleEntitySilently(TEntity entity)
        {
            if (_matcher.Matches(entity))
            {
                addEntitySilently(entity);
            }
            else
            {
                removeEntitySilently(entity);
            }
        }

        // Updates membership and hands back the event to raise, if any.
        public GroupChanged<TEntity> HandleEntity(TEntity entity)
        {
            if (_matcher.Matches(entity))
            {
                return addEntitySilently(entity) ? OnEntityAdded : null;
            }
            return removeEntitySilently(entity) ? OnEntityRemoved : null;
        }

        public void UpdateEntity(TEntity entity, int index, IComponent previousComponent, IComponent newComponent)
        {
            if (_entities.Contains(entity))
            {
                if (OnEntityRemoved != null)
                {
                    OnEntityRemoved(this, entity, index, previousComponent);
                }
                if (OnEntityAdded != null)
                {
                    OnEntityAdded(this, entity, index, newComponent);
                }
                if (OnEntityUpdated != null)
                {
                    OnEntityUpdated(this, entity, index, previousComponent, newComponent);
                }
            }
        }

        bool addEntitySilently(TEntity entity)
        {
            // Entitas's group retains each entity it adds and releases it when it removes it. This
            // stub does neither, so group membership never changes an entity's retainCount.
            if (entity.isEnabled && _entities.Add(entity))
            {
                _entitiesCache = null;
                _singleEntityCache = null;
                return true;
            }
            return false;
        }

        bool removeEntitySilently(TEntity entity)
        {
            if (_entities.Remove(entity))
            {
                _entitiesCache = null;
                _singleEntityCache = null;
                return true;
            }
            return false;
        }

        public TEntity[] GetEntities()
        {
            if (_entitiesCache == null)
            {
                _entitiesCache = new TEntity[_entities.Count];
                _entities.CopyTo(_entitiesCache);
            }
            return _entitiesCache;
        }

        public TEntity GetSingleEntity()
        {
            if (_singleEntityCache == null)
            {
                var c = _entities.Count;
                if (c == 1)
                {
                    using (var enumerator = _entities.GetEnumerator())
                    {
                        enumerator.MoveNext();
                        _singleEntityCache = enumerator.Current;
                    }
                }
                else if (c > 1)
                {
                    throw new EntitasException("Cannot get the single entity from " + this + "!\nGroup contains " + c + " entities.",
                        "Make sure a group will never have more than one entity.");
                }
            }
            return _singleEntityCache;
        }

        public override string ToString()
        {
            return "Group(" + _matcher + ")";
        }
    }
}
