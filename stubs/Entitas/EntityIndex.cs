// Stand-in for Entitas: entity indices look entities up by a key taken from one of their
// components; a primary index allows one entity per key.
using System;
using System.Collections.Generic;

namespace Entitas
{
    public abstract class AbstractEntityIndex<TEntity, TKey> : IEntityIndex where TEntity : class, IEntity
    {
        readonly string _name;
        protected readonly Func<TEntity, IComponent, TKey> _getKey;

        protected AbstractEntityIndex(string name, IGroup<TEntity> group, Func<TEntity, IComponent, TKey> getKey)
        {
            _name = name;
            _getKey = getKey;
            foreach (var entity in group.GetEntities())
            {
                AddEntity(entity, null);
            }
            group.OnEntityAdded += (g, entity, index, component) => AddEntity(entity, component);
            group.OnEntityRemoved += (g, entity, index, component) => RemoveEntity(entity, component);
        }

        public string name { get { return _name; } }

        protected abstract void AddEntity(TEntity entity, IComponent component);
        protected abstract void RemoveEntity(TEntity entity, IComponent component);
    }

    public class PrimaryEntityIndex<TEntity, TKey> : AbstractEntityIndex<TEntity, TKey> where TEntity : class, IEntity
    {
        readonly Dictionary<TKey, TEntity> _index = new Dictionary<TKey, TEntity>();

        public PrimaryEntityIndex(string name, IGroup<TEntity> group, Func<TEntity, IComponent, TKey> getKey)
            : base(name, group, getKey)
        {
        }

        public TEntity GetEntity(TKey key)
        {
            TEntity entity;
            _index.TryGetValue(key, out entity);
            return entity;
        }

        protected override void AddEntity(TEntity entity, IComponent component)
        {
            var key = _getKey(entity, component);
            if (_index.ContainsKey(key))
            {
                throw new EntitasException("Entity for key '" + key + "' already exists!",
                    "Only one entity for a primary key is allowed.");
            }
            // Entitas's entity indices retain each entity they add, with the index as owner, and
            // release it on removal. This stub does neither, here or in EntityIndex, so an index
            // never adds to an entity's retainCount.
            _index.Add(key, entity);
        }

        protected override void RemoveEntity(TEntity entity, IComponent component)
        {
            _index.Remove(_getKey(entity, component));
        }
    }

    public class EntityIndex<TEntity, TKey> : AbstractEntityIndex<TEntity, TKey> where TEntity : class, IEntity
    {
        readonly Dictionary<TKey, HashSet<TEntity>> _index = new Dictionary<TKey, HashSet<TEntity>>();

        public EntityIndex(string name, IGroup<TEntity> group, Func<TEntity, IComponent, TKey> getKey)
            : base(name, group, getKey)
        {
        }

        public HashSet<TEntity> GetEntities(TKey key)
        {
            HashSet<TEntity> entities;
            if (!_index.TryGetValue(key, out entities))
            {
                entities = new HashSet<TEntity>(EntityEqualityComparer<TEntity>.comparer);
                _index.Add(key, entities);
            }
            return entities;
        }

        protected override void AddEntity(TEntity entity, IComponent component)
        {
            GetEntities(_getKey(entity, component)).Add(entity);
        }

        protected override void RemoveEntity(TEntity entity, IComponent component)
        {
            GetEntities(_getKey(entity, component)).Remove(entity);
        }
    }
}
