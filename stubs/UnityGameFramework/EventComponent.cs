// Stand-in for UnityGameFramework's EventComponent (the framework's event pool): Fire queues the event and the
// queue is dispatched once a frame in Update, events fired meanwhile included. After
// its handlers ran, an event goes back to the ReferencePool.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;

namespace UnityGameFramework.Runtime
{
    public sealed class EventComponent : GameFrameworkComponent
    {
        private readonly Dictionary<int, List<EventHandler<GameEventArgs>>> m_Handlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();
        private readonly Queue<KeyValuePair<object, GameEventArgs>> m_Events = new Queue<KeyValuePair<object, GameEventArgs>>();

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null) throw new GameFrameworkException("Event handler is invalid.");
            if (!m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list)) m_Handlers[id] = list = new List<EventHandler<GameEventArgs>>();
            list.Add(handler);
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list)) list.Remove(handler);
        }

        /// <summary>Queues the event; it reaches its handlers in this component's next Update.</summary>
        public void Fire(object sender, GameEventArgs e)
        {
            if (e == null) throw new GameFrameworkException("Event is invalid.");
            m_Events.Enqueue(new KeyValuePair<object, GameEventArgs>(sender, e));
        }

        private void Update()
        {
            while (m_Events.Count > 0)
            {
                KeyValuePair<object, GameEventArgs> next = m_Events.Dequeue();
                Handle(next.Key, next.Value);
            }
        }

        private void Handle(object sender, GameEventArgs e)
        {
            if (m_Handlers.TryGetValue(e.Id, out List<EventHandler<GameEventArgs>> list))
            {
                // A handler unsubscribed by an earlier one in this dispatch is not called.
                foreach (EventHandler<GameEventArgs> handler in list.ToArray())
                    if (list.Contains(handler)) handler(sender, e);
            }
            ReferencePool.Release(e);
        }
    }
}
