namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;

    /// <summary>
    /// A component of a PAC file that already exists and would be overwritten.
    /// </summary>
    public class DIOPacDuplicateComponentInfo
    {
        /// <summary>Name of the component.</summary>
        public string Name { get; set; }

        /// <summary>Type of the component.</summary>
        public DIOComponentType Type { get; set; }

        /// <summary>Creator of the component.</summary>
        public string Creator { get; set; }

        /// <summary>Modification date of the component in the PAC file.</summary>
        public DateTime ModificationDateInPac { get; set; }

        /// <summary>Modification date of the existing component.</summary>
        public DateTime LastUpdated { get; set; }
    }
}
