// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent (with and without an argument). As in Unity,
// an event holds persistent calls (what the Inspector wires: a target object, a method name and an optional fixed
// argument; serialized, so Instantiate copies them and points them at the clone's own objects) and runtime
// listeners (AddListener; not serialized, so a clone starts without them). Invoke runs the persistent calls and then
// the runtime listeners; a persistent call whose target was destroyed is skipped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>How a persistent call gets its argument (Unity's names).</summary>
    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    /// <summary>One call wired in the Inspector: target, method name and, when the mode says so, a fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public PersistentListenerMode mode;
        public Object objectArgument;
        public int intArgument;
        public float floatArgument;
        public string stringArgument;
        public bool boolArgument;

        internal object Argument => mode switch
        {
            PersistentListenerMode.Object => objectArgument,
            PersistentListenerMode.Int => intArgument,
            PersistentListenerMode.Float => floatArgument,
            PersistentListenerMode.String => stringArgument,
            PersistentListenerMode.Bool => boolArgument,
            _ => null,
        };

        internal Type ArgumentType => mode switch
        {
            PersistentListenerMode.Object => objectArgument != null ? objectArgument.GetType() : typeof(Object),
            PersistentListenerMode.Int => typeof(int),
            PersistentListenerMode.Float => typeof(float),
            PersistentListenerMode.String => typeof(string),
            PersistentListenerMode.Bool => typeof(bool),
            _ => null,
        };
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_RuntimeCalls;

        List<PersistentCall> Persistent => m_PersistentCalls ??= new List<PersistentCall>();
        List<Delegate> Runtime => m_RuntimeCalls ??= new List<Delegate>();

        /// <summary>The parameter types of the event's own (dynamic) argument: none for UnityEvent.</summary>
        protected abstract Type[] DynamicTypes { get; }

        /// <summary>
        /// Wires a persistent call, as the Inspector does: the target's public or private method of that name, called
        /// with <paramref name="argument"/> when given (int, float, string, bool or a UnityEngine.Object), otherwise
        /// with the event's own argument if the method takes it, otherwise with none.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            if (ReferenceEquals(target, null)) throw new ArgumentNullException(nameof(target));
            var call = new PersistentCall { target = target, methodName = methodName };
            switch (argument)
            {
                case null: call.mode = PersistentListenerMode.EventDefined; break;
                case int i: call.mode = PersistentListenerMode.Int; call.intArgument = i; break;
                case float f: call.mode = PersistentListenerMode.Float; call.floatArgument = f; break;
                case string s: call.mode = PersistentListenerMode.String; call.stringArgument = s; break;
                case bool b: call.mode = PersistentListenerMode.Bool; call.boolArgument = b; break;
                case Object o: call.mode = PersistentListenerMode.Object; call.objectArgument = o; break;
                default: throw new ArgumentException("A persistent call takes an int, float, string, bool or Object argument, not " + argument.GetType().Name);
            }
            if (FindMethod(call) == null)
                throw new ArgumentException("No method " + target.GetType().Name + "." + methodName + " that takes " + Describe(call));
            Persistent.Add(call);
        }

        protected void AddCall(Delegate d) { if (d != null) Runtime.Add(d); }

        /// <summary>Removes the runtime listeners (the persistent calls stay, as in Unity).</summary>
        public void RemoveAllListeners() => Runtime.Clear();

        protected void InvokeAll(object[] dynamicArgs)
        {
            foreach (var call in Persistent.ToList())
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                var m = FindMethod(call);
                if (m == null)
                {
                    Debug.Log("Invalid method " + call.target.GetType().Name + "." + call.methodName + " in a persistent call");
                    continue;
                }
                int n = m.GetParameters().Length;
                object[] args = n == 0 ? null
                    : call.mode == PersistentListenerMode.EventDefined ? dynamicArgs
                    : new[] { call.Argument };
                try { m.Invoke(call.target, args); }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            foreach (var d in Runtime.ToList())
            {
                try { d.DynamicInvoke(dynamicArgs); }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        MethodInfo FindMethod(PersistentCall call)
        {
            Type[] wanted = call.mode switch
            {
                PersistentListenerMode.EventDefined => DynamicTypes,
                PersistentListenerMode.Void => Type.EmptyTypes,
                _ => new[] { call.ArgumentType },
            };
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo noArgs = null;
            for (var t = call.target.GetType(); t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags).Where(m => m.Name == call.methodName))
                {
                    var ps = m.GetParameters();
                    if (ps.Length == wanted.Length && ps.Select((p, i) => p.ParameterType.IsAssignableFrom(wanted[i])).All(ok => ok))
                    {
                        if (ps.Length > 0 || call.mode == PersistentListenerMode.Void) return m;
                        noArgs ??= m;
                    }
                    else if (ps.Length == 0 && call.mode == PersistentListenerMode.EventDefined) noArgs ??= m;
                    else if (ps.Length == 0 && wanted.Length == 0) noArgs ??= m;
                }
            }
            return noArgs;
        }

        static string Describe(PersistentCall call) => call.mode switch
        {
            PersistentListenerMode.EventDefined => "no argument or the event's argument",
            _ => "a " + call.ArgumentType.Name,
        };
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        protected override Type[] DynamicTypes => Type.EmptyTypes;
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() => InvokeAll(null);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        protected override Type[] DynamicTypes => new[] { typeof(T0) };
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}
