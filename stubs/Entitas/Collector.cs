// Stand-in for Entitas: a collector gathers the entities its groups report for the chosen group
// event until it is cleared, retaining each collected entity meanwhile.
using System.Collections.Generic;

namespace Entitas
{
    public class Collector<TEntity> : ICollector<TEntity> where TEntity : class, IEntity
    {
        readonly HashSet<TEntity> _collectedEntities = new HashSet<TEntity>(EntityEqualityComparer<TEntity>.comparer);
        readonly IGroup<TEntity>[] _groups;
        readonly GroupEvent[] _groupEvents;
        readonly GroupChanged<TEntity> _addEntityCache;

        /// <summary>
        /// Entitas throws a CollectorException when the two arrays differ in length; this stub does
        /// not check. A shorter groupEvents array fails in Activate with an
        /// IndexOutOfRangeException instead, and extra events are ignored.
        /// </summary>
        public Collector(IGroup<TEntity>[] groups, GroupEvent[] groupEvents)
        {
            _groups = groups;
            _groupEvents = groupEvents;
            _addEntityCache = addEntity;
            Activate();
        }

        public HashSet<TEntity> collectedEntities { get { return _collectedEntities; } }
        public int count { get { return _collectedEntities.Count; } }

        public IEnumerable<IEntity> collected
        {
            get
            {
                foreach (var entity in _collectedEntities)
                {
                    yield return entity;
                }
            }
        }

        public void Activate()
        {
            for (int i = 0; i < _groups.Length; i++)
            {
                var group = _groups[i];
                group.OnEntityAdded -= _addEntityCache;
                group.OnEntityRemoved -= _addEntityCache;
                if (_groupEvents[i] != GroupEvent.Removed)
                {
                    group.OnEntityAdded += _addEntityCache;
                }
                if (_groupEvents[i] != GroupEvent.Added)
                {
                    group.OnEntityRemoved += _addEntityCache;
                }
            }
        }

        public void Deactivate()
        {
            foreach (var group in _groups)
            {
                group.OnEntityAdded -= _addEntityCache;
                group.OnEntityRemoved -= _addEntityCache;
            }
            ClearCollectedEntities();
        }

        public void ClearCollectedEntities()
        {
            var entities = new TEntity[_collectedEntities.Count];
            _collectedEntities.CopyTo(entities);
            _collectedEntities.Clear();
            foreach (var entity in entities)
            {
                entity.Release(this);
            }
        }

        void addEntity(IGroup<TEntity> group, TEntity entity, int index, IComponent component)
        {
            if (_collectedEntities.Add(entity))
            {
                entity.Retain(this);
            }
        }
    }
}
