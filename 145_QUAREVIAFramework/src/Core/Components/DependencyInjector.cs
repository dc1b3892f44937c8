namespace QUAREVIA.Framework.Core.Components
{
    using System;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Hands started components to objects that the component manager does not create: a consumer
    /// registers for a component type and gets the component injected at once when one is running,
    /// or as soon as a component manager starts one.
    /// </summary>
    public static class DependencyInjector
    {
        private static readonly object _syncRoot = new object();
        private static readonly Dictionary<Type, List<object>> _components = new Dictionary<Type, List<object>>();
        private static readonly Dictionary<Type, List<object>> _consumers = new Dictionary<Type, List<object>>();

        /// <summary>
        /// Registers a consumer of components of type <typeparamref name="T"/>. When such a
        /// component is already running it is injected before this method returns.
        /// </summary>
        public static void AddConsumer<T>(IConsumer<T> consumer)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(consumer, "consumer");

            object component = null;
            lock (_syncRoot)
            {
                List<object> consumers = getList(_consumers, typeof(T));
                if (!consumers.Contains(consumer))
                {
                    consumers.Add(consumer);
                }

                List<object> components;
                if (_components.TryGetValue(typeof(T), out components) && components.Count > 0)
                {
                    component = components[0];
                }
            }

            if (component != null)
            {
                consumer.InjectComponent((T)component);
            }
        }

        /// <summary>
        /// Unregisters a consumer; it gets no further components.
        /// </summary>
        public static void RemoveConsumer<T>(IConsumer<T> consumer)
        {
            lock (_syncRoot)
            {
                List<object> consumers;
                if (_consumers.TryGetValue(typeof(T), out consumers))
                {
                    consumers.Remove(consumer);
                }
            }
        }

        /// <summary>
        /// Offers a started component under <paramref name="type"/> and injects it into the
        /// consumers of that type.
        /// </summary>
        internal static void AddComponent(Type type, object component)
        {
            object[] consumers;
            lock (_syncRoot)
            {
                getList(_components, type).Add(component);

                List<object> registered;
                consumers = _consumers.TryGetValue(type, out registered) ? registered.ToArray() : new object[0];
            }

            foreach (object consumer in consumers)
            {
                try
                {
                    typeof(IConsumer<>).MakeGenericType(type).GetMethod("InjectComponent").Invoke(consumer, new[] { component });
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "[DependencyInjector.AddComponent] Injection of '{0}' into '{1}' failed.", type, consumer);
                }
            }
        }

        /// <summary>
        /// Withdraws a component offered under <paramref name="type"/>.
        /// </summary>
        internal static void RemoveComponent(Type type, object component)
        {
            lock (_syncRoot)
            {
                List<object> components;
                if (_components.TryGetValue(type, out components))
                {
                    components.Remove(component);
                }
            }
        }

        private static List<object> getList(Dictionary<Type, List<object>> lists, Type type)
        {
            List<object> list;
            if (!lists.TryGetValue(type, out list))
            {
                list = new List<object>();
                lists.Add(type, list);
            }

            return list;
        }
    }
}
