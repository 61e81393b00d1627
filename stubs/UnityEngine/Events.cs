// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (AddListener) and persistent ones
// (wired in a view to a public method of a component, as the inspector does, and copied by Instantiate).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>A persistent call: a public method of a component, with an optional fixed argument.</summary>
        internal class PersistentCall
        {
            public Object Target;
            public string Method;
            public object Argument;
            public bool HasArgument;
        }

        internal List<PersistentCall> m_Persistent = new List<PersistentCall>();

        internal void AddPersistent(Object target, string method, object argument, bool hasArgument)
        {
            m_Persistent.Add(new PersistentCall { Target = target, Method = method, Argument = argument, HasArgument = hasArgument });
        }

        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.m_Persistent = m_Persistent.Select(p => new PersistentCall
            { Target = remap(p.Target), Method = p.Method, Argument = p.Argument, HasArgument = p.HasArgument }).ToList();
            return copy;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (PersistentCall p in m_Persistent.ToArray())
            {
                if (!p.Target) continue;
                // Without a fixed argument, a persistent call must take exactly as many parameters
                // as Invoke passes. A parameterless method bound to UnityEvent<T0> therefore
                // throws MissingMethodException here, whereas Unity's inspector can bind such a
                // method and calls it without the argument.
                MethodInfo m = p.Target.GetType().GetMethods().FirstOrDefault(x => x.Name == p.Method
                    && x.GetParameters().Length == (p.HasArgument ? 1 : dynamicArgs.Length));
                if (m == null) throw new MissingMethodException(p.Target.GetType().Name, p.Method);
                object[] args = p.HasArgument ? new[] { Convert(p.Argument, m.GetParameters()[0].ParameterType) } : dynamicArgs;
                m.Invoke(p.Target, args);
            }
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.Parse(type, value.ToString());
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
