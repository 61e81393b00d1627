// Stand-in for GameFramework's reference pool (GameFramework.ReferencePool, IReference) and its exception type:
// released references are cleared and handed out again by the next Acquire of their type.
using System;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>A reference that the pool can clear and hand out again.</summary>
    public interface IReference
    {
        void Clear();
    }

    public static class ReferencePool
    {
        private static readonly Dictionary<Type, Stack<IReference>> s_Pools = new Dictionary<Type, Stack<IReference>>();

        /// <summary>A released reference of that type, or a new one.</summary>
        public static T Acquire<T>() where T : class, IReference, new()
        {
            if (s_Pools.TryGetValue(typeof(T), out Stack<IReference> pool) && pool.Count > 0) return (T)pool.Pop();
            return new T();
        }

        /// <summary>Clears the reference and keeps it for the next Acquire of its type.</summary>
        public static void Release(IReference reference)
        {
            if (reference == null) throw new GameFrameworkException("Reference is invalid.");
            reference.Clear();
            if (!s_Pools.TryGetValue(reference.GetType(), out Stack<IReference> pool)) s_Pools[reference.GetType()] = pool = new Stack<IReference>();
            if (!pool.Contains(reference)) pool.Push(reference);
        }

    }

    public class GameFrameworkException : Exception
    {
        public GameFrameworkException(string message) : base(message) { }
        public GameFrameworkException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>The base of the framework's event arguments, cleared when released to the pool.</summary>
    public abstract class GameFrameworkEventArgs : EventArgs, IReference
    {
        public abstract void Clear();
    }

    /// <summary>Event arguments with the event id they are dispatched by.</summary>
    public abstract class BaseEventArgs : GameFrameworkEventArgs
    {
        public abstract int Id { get; }
    }
}

namespace GameFramework.Event
{
    /// <summary>The arguments of an event that EventComponent dispatches by Id.</summary>
    public abstract class GameEventArgs : BaseEventArgs
    {
    }
}
