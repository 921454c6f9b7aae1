// Stands in for the framework's event pool: GameEventArgs (GameFramework.Event) and
// EventComponent (UnityGameFramework.Runtime). Fire queues to the next frame; FireNow is immediate.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using UnityEngine;

namespace GameFramework.Event
{
    public abstract class GameEventArgs : EventArgs
    {
        public abstract int Id { get; }
        public abstract void Clear();
    }
}

namespace UnityGameFramework.Runtime
{
    public sealed class EventComponent : GameFrameworkComponent
    {
        readonly Dictionary<int, List<EventHandler<GameEventArgs>>> m_Handlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();
        readonly Queue<(int frame, object sender, GameEventArgs e)> m_Queue = new Queue<(int, object, GameEventArgs)>();

        public bool Check(int id, EventHandler<GameEventArgs> handler) =>
            m_Handlers.TryGetValue(id, out var list) && list.Contains(handler);

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null) throw new GameFrameworkException("Event handler is invalid.");
            if (Check(id, handler)) throw new GameFrameworkException("Event '" + id + "' already has this handler.");
            if (!m_Handlers.TryGetValue(id, out var list)) m_Handlers[id] = list = new List<EventHandler<GameEventArgs>>();
            list.Add(handler);
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (!m_Handlers.TryGetValue(id, out var list) || !list.Remove(handler))
                throw new GameFrameworkException("Event '" + id + "' has no such handler.");
        }

        public void Fire(object sender, GameEventArgs e)
        {
            if (e == null) throw new GameFrameworkException("Event is invalid.");
            // The queue is not locked, unlike the framework's, which lets Fire be called from any
            // thread.
            m_Queue.Enqueue((Time.frameCount, sender, e));
        }

        public void FireNow(object sender, GameEventArgs e)
        {
            if (e == null) throw new GameFrameworkException("Event is invalid.");
            if (!m_Handlers.TryGetValue(e.Id, out var list)) return;
            // After dispatch the args are neither cleared nor released to a reference pool, unlike
            // the framework, which releases them once the handlers have run.
            foreach (var handler in list.ToArray())
                if (list.Contains(handler)) handler(sender, e);
        }

        private void Update()
        {
            int frame = Time.frameCount;
            while (m_Queue.Count > 0 && m_Queue.Peek().frame < frame)
            {
                var item = m_Queue.Dequeue();
                FireNow(item.sender, item.e);
            }
        }
    }
}
