namespace QUAREVIA.Framework.Core.Components
{
    using System;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// An object created outside the component manager that the manager hands to its components
    /// under the given types.
    /// </summary>
    public sealed class ExternalComponent
    {
        /// <summary>
        /// Creates the entry.
        /// </summary>
        /// <param name="interfaces">Types under which the component is offered.</param>
        /// <param name="component">The component.</param>
        public ExternalComponent(Type[] interfaces, object component)
        {
            Interfaces = QUAREVIAUtils.EnsureArgumentNotNull(interfaces, "interfaces");
            Component = component;
        }

        /// <summary>
        /// Types under which the component is offered.
        /// </summary>
        public Type[] Interfaces { get; private set; }

        /// <summary>
        /// The component.
        /// </summary>
        public object Component { get; private set; }
    }
}
