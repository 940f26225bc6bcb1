// Stand-in for Unity's UnityEngine.Events.UnityEventBase and UnityEvent family (Unity is not on these machines): the
// persistent listeners a scene or prefab file sets (m_PersistentCalls, see PrefabFile), then the runtime listeners in the
// order they were added.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    // A listener set in the editor: a public method of the target, called with no argument, the fixed m_Argument
    // (converted to the method's parameter type), or, when m_Argument is empty, the event's own values.
    [Serializable]
    public class PersistentCall
    {
        /// <summary>
        /// Persistent calls are resolved by name through reflection at each Invoke and carry no
        /// call state, so each one runs whenever its target is set. Only UnityEvent and
        /// UnityEvent&lt;T0&gt; have Invoke; the two-, three- and four-argument events here only
        /// collect listeners, unlike Unity's, which can be invoked.
        /// </summary>
        public Object m_Target;
        public string m_MethodName;
        public string m_Argument;

        internal void Invoke(object[] eventArgs)
        {
            if (m_Target == null) return;
            var fixedArgument = !string.IsNullOrEmpty(m_Argument);
            var methods = m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == m_MethodName).ToArray();
            var method = methods.FirstOrDefault(m => m.GetParameters().Length == (fixedArgument ? 1 : eventArgs.Length))
                ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null) throw new MissingMethodException(m_Target.GetType().Name, m_MethodName);
            var parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? new object[0] : !fixedArgument ? eventArgs
                : new[] { parameters[0].ParameterType.IsEnum ? Enum.Parse(parameters[0].ParameterType, m_Argument)
                    : Convert.ChangeType(m_Argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
            method.Invoke(m_Target, args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners() { listeners.Clear(); }

        internal void InvokePersistent(params object[] eventArgs)
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(eventArgs);
        }

        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes)
        {
            for (var t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argumentTypes, null);
                if (m != null) return m;
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (var l in listeners.ToArray()) ((UnityAction)l)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (var l in listeners.ToArray()) ((UnityAction<T0>)l)(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { listeners.Remove(call); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { listeners.Remove(call); }
    }
}
