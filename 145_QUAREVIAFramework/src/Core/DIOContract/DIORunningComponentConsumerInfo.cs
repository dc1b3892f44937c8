namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;

    /// <summary>
    /// Something that uses a component (e.g. a running trading system in a page).
    /// </summary>
    public class DIORunningComponentConsumerInfo
    {
        /// <summary>Name of the user.</summary>
        public string Name { get; set; }

        /// <summary>Subsystem of the user.</summary>
        public DIOComponentUsageKind Subsystem { get; set; }

        /// <summary>Whether the user is running.</summary>
        public bool IsRunning { get; set; }

        /// <summary>Name of the component holding the user.</summary>
        public string ParentName { get; set; }

        /// <summary>Type of the component holding the user.</summary>
        public DIOComponentType ParentType { get; set; }
    }
}
