/*
 * Stores handlers per event, keyed by the enum's integer value, so equal values from either
 * EventType enum share one list. Add appends to the list, and Set replaces it or, given null, just
 * clears it. Run calls the handlers in the order they were added. Each run iterates a copy, so
 * handlers added or removed during a run only affect later runs. Clone copies the lists, so the
 * two objects can change independently while sharing the delegates.
 */
using System;
using System.Collections.Generic;

namespace VELMENEX
{
    // Handlers by event; the event is either VELMENEX.EventType or VELMENEX.DevKit.EventType, matched by value.
    public class CallbackInfo
    {
        Dictionary<int, List<Delegate>> handlers = new Dictionary<int, List<Delegate>>();

        static int Key(object type)
        {
            // Boxed enums convert to their underlying value, e.g. DevKit.EventType.发放奖励 gives 4; a
            // plain int also works.
            return Convert.ToInt32(type);
        }

        void Put(object type, Delegate handler)
        {
            if (!handlers.TryGetValue(Key(type), out var list))
                handlers[Key(type)] = list = new List<Delegate>();
            list.Add(handler);
        }

        public void Add(object type, Action action)
        {
            Put(type, action);
        }

        public void Add<T>(object type, Action<T> action)
        {
            Put(type, action);
        }

        public void Set(object type, Action action)
        {
            handlers.Remove(Key(type));
            if (action != null)
                Put(type, action);
        }

        public void Run(object type)
        {
            if (!handlers.TryGetValue(Key(type), out var list)) return;
            foreach (var handler in list.ToArray())
            {
                // Handlers added with an argument type are skipped here; they only run through
                // Run<T>.
                if (handler is Action action)
                    action();
            }
        }

        public void Run<T>(object type, T arg)
        {
            if (!handlers.TryGetValue(Key(type), out var list)) return;
            foreach (var handler in list.ToArray())
            {
                // An Action<T> runs only when its type matches T, with the argument; parameterless
                // handlers run too, and handlers for other argument types are skipped. For
                // example, TJIap.QueryAll reaches an Action<List<VELMENEX.IAP.Param>>.
                if (handler is Action<T> withArg)
                    withArg(arg);
                else if (handler is Action action)
                    action();
            }
        }

        public CallbackInfo Clone()
        {
            var clone = new CallbackInfo();
            foreach (var pair in handlers)
                clone.handlers[pair.Key] = new List<Delegate>(pair.Value);
            return clone;
        }
    }
}
