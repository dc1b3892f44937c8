namespace QUAREVIA.Framework.Core.Components
{
    using System;

    /// <summary>
    /// One component of a <see cref="ComponentManager"/>: a configured one (type and configuration
    /// from the file, instance once created) or an external one (instance given).
    /// </summary>
    internal sealed class ComponentEntry
    {
        /// <summary>
        /// Entry of a configured component.
        /// </summary>
        public ComponentEntry(string name, Type type, Type[] interfaces, InstanceConfiguration configuration)
        {
            Name = name;
            Type = type;
            Interfaces = interfaces;
            Configuration = configuration;
        }

        /// <summary>
        /// Entry of an external component.
        /// </summary>
        public ComponentEntry(Type[] interfaces, object instance)
        {
            Type = instance != null ? instance.GetType() : typeof(object);
            Interfaces = interfaces;
            Instance = instance;
            IsExternal = true;
        }

        /// <summary>Name given in the configuration, or null.</summary>
        public string Name { get; private set; }

        /// <summary>Type of the component.</summary>
        public Type Type { get; private set; }

        /// <summary>Types the component is offered under; empty means every type it is assignable to.</summary>
        public Type[] Interfaces { get; private set; }

        /// <summary>Configuration of a configured component.</summary>
        public InstanceConfiguration Configuration { get; private set; }

        /// <summary>The component, once created.</summary>
        public object Instance { get; set; }

        /// <summary>Whether the component was handed in from outside.</summary>
        public bool IsExternal { get; private set; }

        /// <summary>Set while the component's constructor arguments are being resolved.</summary>
        public bool IsBeingCreated { get; set; }

        /// <summary>
        /// Whether the component is offered under <paramref name="type"/>.
        /// </summary>
        public bool Provides(Type type)
        {
            if (Interfaces.Length == 0)
            {
                return type.IsAssignableFrom(Type);
            }

            return Array.IndexOf(Interfaces, type) >= 0 || type == Type;
        }

        /// <summary>
        /// Types the component is offered under.
        /// </summary>
        public Type[] GetProvidedTypes()
        {
            return Interfaces.Length > 0 ? Interfaces : Type.GetInterfaces();
        }
    }
}
