namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;

    /// <summary>
    /// A component to export with the security settings it is exported with.
    /// </summary>
    public class DIOComponentSecurityInfo
    {
        /// <summary>
        /// Creates the entry.
        /// </summary>
        public DIOComponentSecurityInfo(Guid id, DIOComponentGeneralInfo info)
        {
            Id = id;
            Info = info;
        }

        /// <summary>Id of the component.</summary>
        public Guid Id { get; private set; }

        /// <summary>The component's information with its security settings.</summary>
        public DIOComponentGeneralInfo Info { get; private set; }
    }
}
