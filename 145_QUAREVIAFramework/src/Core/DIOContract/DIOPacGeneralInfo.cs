namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;

    /// <summary>
    /// General information on a PAC file.
    /// </summary>
    public class DIOPacGeneralInfo
    {
        /// <summary>Id of the PAC.</summary>
        public Guid Id { get; set; }

        /// <summary>Name of the PAC.</summary>
        public string Name { get; set; }

        /// <summary>Path of the PAC file.</summary>
        public string FilePath { get; set; }

        /// <summary>Creator of the PAC.</summary>
        public string Creator { get; set; }

        /// <summary>Whether the file is a valid PAC file.</summary>
        public bool IsValid { get; set; }

        /// <summary>Whether the PAC is protected by a password.</summary>
        public bool IsPassworded { get; set; }

        /// <summary>Whether this PAC has already been imported.</summary>
        public bool IsAlreadyLoaded { get; set; }
    }
}
