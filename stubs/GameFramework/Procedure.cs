// Stands in for the framework's finite state machine (GameFramework.Fsm), procedures
// (GameFramework.Procedure) and ProcedureComponent (UnityGameFramework.Runtime). The component
// creates the procedures named in availableProcedureTypeNames (searching all loaded assemblies) in
// Start, enters entranceProcedureTypeName in its first Update and runs the current procedure's
// OnUpdate every later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityEngine;

namespace GameFramework.Fsm
{
    public interface IFsm<T> where T : class
    {
        T Owner { get; }
        FsmState<T> CurrentState { get; }
    }

    public abstract class FsmState<T> where T : class
    {
        protected internal virtual void OnInit(IFsm<T> fsm) { }
        protected internal virtual void OnEnter(IFsm<T> fsm) { }
        protected internal virtual void OnUpdate(IFsm<T> fsm, float elapseSeconds, float realElapseSeconds) { }
        protected internal virtual void OnLeave(IFsm<T> fsm, bool isShutdown) { }
        protected internal virtual void OnDestroy(IFsm<T> fsm) { }

        protected void ChangeState<TState>(IFsm<T> fsm) where TState : FsmState<T> => ChangeState(fsm, typeof(TState));

        protected void ChangeState(IFsm<T> fsm, Type stateType) => ((Fsm<T>)fsm).ChangeState(stateType);
    }

    internal sealed class Fsm<T> : IFsm<T> where T : class
    {
        readonly Dictionary<Type, FsmState<T>> m_States = new Dictionary<Type, FsmState<T>>();

        internal Fsm(T owner, IEnumerable<FsmState<T>> states)
        {
            Owner = owner;
            foreach (var state in states) m_States.Add(state.GetType(), state);
            foreach (var state in m_States.Values) state.OnInit(this);
        }

        public T Owner { get; }
        public FsmState<T> CurrentState { get; private set; }

        internal void ChangeState(Type stateType)
        {
            var state = m_States.TryGetValue(stateType, out var s) ? s : throw new GameFrameworkException("FSM has no state '" + stateType.FullName + "'.");
            CurrentState?.OnLeave(this, false);
            CurrentState = state;
            state.OnEnter(this);
        }

        internal void Update(float elapseSeconds, float realElapseSeconds)
        {
            CurrentState?.OnUpdate(this, elapseSeconds, realElapseSeconds);
        }

        internal void Shutdown()
        {
            CurrentState?.OnLeave(this, true);
            CurrentState = null;
            foreach (var state in m_States.Values) state.OnDestroy(this);
        }
    }
}

namespace GameFramework.Procedure
{
    public interface IProcedureManager
    {
        ProcedureBase CurrentProcedure { get; }
    }

    public abstract class ProcedureBase : FsmState<IProcedureManager> { }
}

namespace UnityGameFramework.Runtime
{
    public sealed class ProcedureComponent : GameFrameworkComponent, IProcedureManager
    {
        /// <summary>Full or short type names of the ProcedureBase subclasses to create.</summary>
        public string[] availableProcedureTypeNames = new string[0];
        public string entranceProcedureTypeName;

        Fsm<IProcedureManager> m_Fsm;
        Type m_Entrance;

        public ProcedureBase CurrentProcedure => m_Fsm?.CurrentState as ProcedureBase;

        private void Start()
        {
            if (availableProcedureTypeNames.Length == 0) return;
            var procedures = availableProcedureTypeNames.Select(name =>
            {
                // Short type names are also accepted here, whereas the framework looks procedure
                // types up by full name only.
                var type = TypeFinder.Find(name);
                // An unknown type or entrance throws here, where the framework's component logs an
                // error and starts no procedure.
                if (type == null || !typeof(ProcedureBase).IsAssignableFrom(type)) throw new GameFrameworkException("Procedure type '" + name + "' is not found.");
                // Passing true also admits a non-public constructor; the framework creates
                // procedures with Activator.CreateInstance without that flag, so it needs a public
                // one.
                return (ProcedureBase)Activator.CreateInstance(type, true);
            }).ToArray();
            m_Entrance = procedures.FirstOrDefault(p => p.GetType().FullName == entranceProcedureTypeName || p.GetType().Name == entranceProcedureTypeName)?.GetType()
                ?? throw new GameFrameworkException("Entrance procedure '" + entranceProcedureTypeName + "' is not among the available procedures.");
            m_Fsm = new Fsm<IProcedureManager>(this, procedures);
        }

        private void Update()
        {
            if (m_Fsm == null) return;
            if (m_Entrance != null) { var entrance = m_Entrance; m_Entrance = null; m_Fsm.ChangeState(entrance); }
            else m_Fsm.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy() => m_Fsm?.Shutdown();
    }
}
