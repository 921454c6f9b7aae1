// Stand-in for Entitas: a context creates, pools and destroys its entities and keeps their groups
// and entity indices up to date.
using System;
using System.Collections.Generic;

namespace Entitas
{
    public class Context<TEntity> : IContext<TEntity> where TEntity : Entity, new()
    {
        public event ContextEntityChanged OnEntityCreated;
        public event ContextEntityChanged OnEntityDestroyed;

        readonly int _totalComponents;
        readonly int _startCreationIndex;
        readonly ContextInfo _contextInfo;
        readonly Func<IEntity, IAERC> _aercFactory;
        readonly Stack<IComponent>[] _componentPools;
        readonly HashSet<TEntity> _entities = new HashSet<TEntity>(EntityEqualityComparer<TEntity>.comparer);
        readonly Stack<TEntity> _reusableEntities = new Stack<TEntity>();
        readonly HashSet<TEntity> _retainedEntities = new HashSet<TEntity>(EntityEqualityComparer<TEntity>.comparer);
        readonly Dictionary<IMatcher<TEntity>, Group<TEntity>> _groups = new Dictionary<IMatcher<TEntity>, Group<TEntity>>();
        readonly List<Group<TEntity>>[] _groupsForIndex;
        readonly Dictionary<string, IEntityIndex> _entityIndices = new Dictionary<string, IEntityIndex>();
        int _creationIndex;
        TEntity[] _entitiesCache;

        readonly EntityComponentChanged _cachedEntityChanged;
        readonly EntityComponentReplaced _cachedComponentReplaced;
        readonly EntityEvent _cachedEntityReleased;
        readonly EntityEvent _cachedDestroyEntity;

        /// <summary>
        /// Unlike Entitas, this stub does not check contextInfo against totalComponents or fill in
        /// a default when it is null.
        /// </summary>
        public Context(int totalComponents, int startCreationIndex, ContextInfo contextInfo, Func<IEntity, IAERC> aercFactory)
        {
            _totalComponents = totalComponents;
            _startCreationIndex = startCreationIndex;
            _creationIndex = startCreationIndex;
            _contextInfo = contextInfo;
            _aercFactory = aercFactory;
            _componentPools = new Stack<IComponent>[totalComponents];
            _groupsForIndex = new List<Group<TEntity>>[totalComponents];
            _cachedEntityChanged = updateGroupsComponentAddedOrRemoved;
            _cachedComponentReplaced = updateGroupsComponentReplaced;
            _cachedEntityReleased = onEntityReleased;
            _cachedDestroyEntity = onDestroyEntity;
        }

        public int count { get { return _entities.Count; } }
        public ContextInfo contextInfo { get { return _contextInfo; } }

        public TEntity CreateEntity()
        {
            TEntity entity;
            if (_reusableEntities.Count > 0)
            {
                entity = _reusableEntities.Pop();
                entity.Reactivate(_creationIndex++);
            }
            else
            {
                entity = new TEntity();
                entity.Initialize(_creationIndex++, _totalComponents, _componentPools, _contextInfo, _aercFactory(entity));
            }
            _entities.Add(entity);
            entity.Retain(this);
            _entitiesCache = null;
            entity.OnComponentAdded += _cachedEntityChanged;
            entity.OnComponentRemoved += _cachedEntityChanged;
            entity.OnComponentReplaced += _cachedComponentReplaced;
            entity.OnEntityReleased += _cachedEntityReleased;
            entity.OnDestroyEntity += _cachedDestroyEntity;
            if (OnEntityCreated != null)
            {
                OnEntityCreated(this, entity);
            }
            return entity;
        }

        /// <summary>
        /// Entitas throws here when destroyed entities are still retained afterwards; this stub
        /// does not.
        /// </summary>
        public void DestroyAllEntities()
        {
            foreach (var entity in GetEntities())
            {
                entity.Destroy();
            }
            _entities.Clear();
            _entitiesCache = null;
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

        public TEntity[] GetEntities(IMatcher<TEntity> matcher)
        {
            return GetGroup(matcher).GetEntities();
        }

        /// <summary>
        /// This stub raises no OnGroupCreated event, which Entitas raises for a new group.
        /// </summary>
        public IGroup<TEntity> GetGroup(IMatcher<TEntity> matcher)
        {
            Group<TEntity> group;
            if (!_groups.TryGetValue(matcher, out group))
            {
                group = new Group<TEntity>(matcher);
                foreach (var entity in GetEntities())
                {
                    group.HandleEntitySilently(entity);
                }
                _groups.Add(matcher, group);
                foreach (var index in matcher.indices)
                {
                    if (_groupsForIndex[index] == null)
                    {
                        _groupsForIndex[index] = new List<Group<TEntity>>();
                    }
                    _groupsForIndex[index].Add(group);
                }
            }
            return group;
        }

        public void AddEntityIndex(IEntityIndex entityIndex)
        {
            if (_entityIndices.ContainsKey(entityIndex.name))
            {
                throw new EntitasException("Cannot add EntityIndex '" + entityIndex.name + "' to context '" + _contextInfo.name + "'!",
                    "An EntityIndex with this name has already been added.");
            }
            _entityIndices.Add(entityIndex.name, entityIndex);
        }

        public IEntityIndex GetEntityIndex(string name)
        {
            IEntityIndex entityIndex;
            if (!_entityIndices.TryGetValue(name, out entityIndex))
            {
                throw new EntitasException("Cannot get EntityIndex '" + name + "' from context '" + _contextInfo.name + "'!",
                    "No EntityIndex with this name has been added.");
            }
            return entityIndex;
        }

        public void ResetCreationIndex()
        {
            _creationIndex = _startCreationIndex;
        }

        public void Reset()
        {
            DestroyAllEntities();
            ResetCreationIndex();
        }

        // Every group learns of the change before any group event is raised, so handlers see all
        // groups up to date.
        void updateGroupsComponentAddedOrRemoved(IEntity entity, int index, IComponent component)
        {
            var groups = _groupsForIndex[index];
            if (groups == null)
            {
                return;
            }
            var tEntity = (TEntity)entity;
            var events = new GroupChanged<TEntity>[groups.Count];
            var targets = groups.ToArray();
            for (int i = 0; i < targets.Length; i++)
            {
                events[i] = targets[i].HandleEntity(tEntity);
            }
            for (int i = 0; i < targets.Length; i++)
            {
                if (events[i] != null)
                {
                    events[i](targets[i], tEntity, index, component);
                }
            }
        }

        void updateGroupsComponentReplaced(IEntity entity, int index, IComponent previousComponent, IComponent newComponent)
        {
            var groups = _groupsForIndex[index];
            if (groups == null)
            {
                return;
            }
            var tEntity = (TEntity)entity;
            foreach (var group in groups.ToArray())
            {
                group.UpdateEntity(tEntity, index, previousComponent, newComponent);
            }
        }

        /// <summary>
        /// Entitas throws if a still-enabled entity is released; this stub does not check.
        /// </summary>
        void onEntityReleased(IEntity entity)
        {
            var tEntity = (TEntity)entity;
            tEntity.RemoveAllOnEntityReleasedHandlers();
            _retainedEntities.Remove(tEntity);
            _reusableEntities.Push(tEntity);
        }

        /// <summary>
        /// Unlike Entitas, this stub does not throw when the entity is not in the context, and it
        /// raises no OnEntityWillBeDestroyed event before InternalDestroy.
        /// </summary>
        void onDestroyEntity(IEntity entity)
        {
            var tEntity = (TEntity)entity;
            _entities.Remove(tEntity);
            _entitiesCache = null;
            tEntity.InternalDestroy();
            if (OnEntityDestroyed != null)
            {
                OnEntityDestroyed(this, tEntity);
            }
            if (tEntity.retainCount == 1)
            {
                // Only the context holds it: release it straight into the pool.
                tEntity.OnEntityReleased -= _cachedEntityReleased;
                tEntity.Release(this);
                tEntity.RemoveAllOnEntityReleasedHandlers();
                _reusableEntities.Push(tEntity);
            }
            else
            {
                _retainedEntities.Add(tEntity);
                tEntity.Release(this);
            }
        }

        public override string ToString()
        {
            return _contextInfo.name;
        }
    }

    public static class ContextExtension
    {
        public static ICollector<TEntity> CreateCollector<TEntity>(this IContext<TEntity> context, IMatcher<TEntity> matcher) where TEntity : class, IEntity
        {
            return context.CreateCollector(matcher.Added());
        }

        public static ICollector<TEntity> CreateCollector<TEntity>(this IContext<TEntity> context, params TriggerOnEvent<TEntity>[] triggers) where TEntity : class, IEntity
        {
            var groups = new IGroup<TEntity>[triggers.Length];
            var groupEvents = new GroupEvent[triggers.Length];
            for (int i = 0; i < triggers.Length; i++)
            {
                groups[i] = context.GetGroup(triggers[i].matcher);
                groupEvents[i] = triggers[i].groupEvent;
            }
            return new Collector<TEntity>(groups, groupEvents);
        }
    }
}
