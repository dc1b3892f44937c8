namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;

    /// <summary>
    /// A component that a PAC file's components depend on and that is neither in the PAC file nor in the application.
    /// </summary>
    public class DIOPacMissingComponentInfo
    {
        /// <summary>Name of the component.</summary>
        public string Name { get; set; }

        /// <summary>Type of the component.</summary>
        public DIOComponentType Type { get; set; }

        /// <summary>Creator of the component.</summary>
        public string Creator { get; set; }
    }
}
