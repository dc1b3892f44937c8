namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;

    /// <summary>
    /// A component contained in a PAC file.
    /// </summary>
    public class DIOPacComponentInfo
    {
        /// <summary>Id of the component.</summary>
        public Guid Id { get; set; }

        /// <summary>Name of the component.</summary>
        public string Name { get; set; }

        /// <summary>Type of the component.</summary>
        public DIOComponentType Type { get; set; }

        /// <summary>Creator of the component.</summary>
        public string Creator { get; set; }

        /// <summary>What the component is used as.</summary>
        public DIOComponentUsageKind UsageKind { get; set; }
    }
}
