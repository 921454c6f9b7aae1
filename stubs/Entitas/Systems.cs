// Stand-in for Entitas: systems. Systems runs its children in the order added; a reactive system
// executes on the entities its collector gathered that pass its filter, then clears the collector.
using System.Collections.Generic;

namespace Entitas
{
    public abstract class ReactiveSystem<TEntity> : IReactiveSystem where TEntity : class, IEntity
    {
        readonly ICollector<TEntity> _collector;
        readonly List<TEntity> _buffer = new List<TEntity>();

        protected ReactiveSystem(IContext<TEntity> context)
        {
            _collector = GetTrigger(context);
        }

        protected ReactiveSystem(ICollector<TEntity> collector)
        {
            _collector = collector;
        }

        protected abstract ICollector<TEntity> GetTrigger(IContext<TEntity> context);
        protected abstract bool Filter(TEntity entity);
        protected abstract void Execute(List<TEntity> entities);

        public void Activate()
        {
            _collector.Activate();
        }

        public void Deactivate()
        {
            _collector.Deactivate();
        }

        public void Clear()
        {
            _collector.ClearCollectedEntities();
        }

        public void Execute()
        {
            if (_collector.count == 0)
            {
                return;
            }
            var collected = new List<TEntity>(_collector.collectedEntities);
            _collector.ClearCollectedEntities();
            Reactive.Run(this, collected, _buffer, Filter, Execute);
        }
    }

    static class Reactive
    {
        /// <summary>Retains the collected entities that pass the filter, executes on them, then releases them.</summary>
        internal static void Run<TEntity>(object owner, List<TEntity> collected, List<TEntity> buffer,
            System.Func<TEntity, bool> filter, System.Action<List<TEntity>> execute) where TEntity : class, IEntity
        {
            foreach (var e in collected)
            {
                if (filter(e))
                {
                    e.Retain(owner);
                    buffer.Add(e);
                }
            }
            if (buffer.Count == 0)
            {
                return;
            }
            try
            {
                execute(buffer);
            }
            finally
            {
                foreach (var e in buffer)
                {
                    e.Release(owner);
                }
                buffer.Clear();
            }
        }
    }

    public abstract class MultiReactiveSystem<TEntity, TContexts> : IReactiveSystem where TEntity : class, IEntity
    {
        readonly ICollector[] _collectors;
        readonly List<TEntity> _collectedEntities = new List<TEntity>();
        readonly List<TEntity> _buffer = new List<TEntity>();

        protected MultiReactiveSystem(TContexts contexts)
        {
            _collectors = GetTrigger(contexts);
        }

        protected abstract ICollector[] GetTrigger(TContexts contexts);
        protected abstract bool Filter(TEntity entity);
        protected abstract void Execute(List<TEntity> entities);

        public void Activate()
        {
            foreach (var collector in _collectors)
            {
                collector.Activate();
            }
        }

        public void Deactivate()
        {
            foreach (var collector in _collectors)
            {
                collector.Deactivate();
            }
        }

        public void Clear()
        {
            foreach (var collector in _collectors)
            {
                collector.ClearCollectedEntities();
            }
        }

        public void Execute()
        {
            foreach (var collector in _collectors)
            {
                if (collector.count > 0)
                {
                    foreach (var e in collector.collected)
                    {
                        if (!_collectedEntities.Contains((TEntity)e))
                        {
                            _collectedEntities.Add((TEntity)e);
                        }
                    }
                    collector.ClearCollectedEntities();
                }
            }
            var collected = new List<TEntity>(_collectedEntities);
            _collectedEntities.Clear();
            Reactive.Run(this, collected, _buffer, Filter, Execute);
        }
    }

    public class Systems : IInitializeSystem, IExecuteSystem, ICleanupSystem, ITearDownSystem
    {
        protected readonly List<IInitializeSystem> _initializeSystems = new List<IInitializeSystem>();
        protected readonly List<IExecuteSystem> _executeSystems = new List<IExecuteSystem>();
        protected readonly List<ICleanupSystem> _cleanupSystems = new List<ICleanupSystem>();
        protected readonly List<ITearDownSystem> _tearDownSystems = new List<ITearDownSystem>();

        public virtual Systems Add(ISystem system)
        {
            var initializeSystem = system as IInitializeSystem;
            if (initializeSystem != null)
            {
                _initializeSystems.Add(initializeSystem);
            }
            var executeSystem = system as IExecuteSystem;
            if (executeSystem != null)
            {
                _executeSystems.Add(executeSystem);
            }
            var cleanupSystem = system as ICleanupSystem;
            if (cleanupSystem != null)
            {
                _cleanupSystems.Add(cleanupSystem);
            }
            var tearDownSystem = system as ITearDownSystem;
            if (tearDownSystem != null)
            {
                _tearDownSystems.Add(tearDownSystem);
            }
            return this;
        }

        /// <summary>
        /// Each pass loops over a copy of its list, so a system added during a pass first runs on
        /// the next call; Entitas's own Systems loops over the live list by index and would reach
        /// it in the same pass.
        /// </summary>
        public virtual void Initialize()
        {
            foreach (var system in _initializeSystems.ToArray())
            {
                system.Initialize();
            }
        }

        public virtual void Execute()
        {
            foreach (var system in _executeSystems.ToArray())
            {
                system.Execute();
            }
        }

        public virtual void Cleanup()
        {
            foreach (var system in _cleanupSystems.ToArray())
            {
                system.Cleanup();
            }
        }

        public virtual void TearDown()
        {
            foreach (var system in _tearDownSystems.ToArray())
            {
                system.TearDown();
            }
        }

        public void ClearReactiveSystems()
        {
            foreach (var system in _executeSystems)
            {
                var reactiveSystem = system as IReactiveSystem;
                if (reactiveSystem != null)
                {
                    reactiveSystem.Clear();
                }
                var nested = system as Systems;
                if (nested != null)
                {
                    nested.ClearReactiveSystems();
                }
            }
        }
    }

    /// <summary>
    /// This Feature takes no name and adds nothing to Systems, unlike Entitas, whose Feature also
    /// has a constructor that takes a name.
    /// </summary>
    public class Feature : Systems
    {
        public Feature()
        {
        }
    }
}
