namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// General information on a component of the application (page, scheme, toolbar...) as the PAC export/import sees it.
    /// </summary>
    public class DIOComponentGeneralInfo
    {
        /// <summary>Id of the component.</summary>
        public Guid Id { get; set; }

        /// <summary>Name of the component.</summary>
        public string Name { get; set; }

        /// <summary>Type of the component.</summary>
        public DIOComponentType Type { get; set; }

        /// <summary>Creator of the component.</summary>
        public string Creator { get; set; }

        /// <summary>Whether the component is protected by a password.</summary>
        public bool IsPassworded { get; set; }

        /// <summary>Whether the component is read-only once imported.</summary>
        public bool IsReadOnly { get; set; }

        /// <summary>Whether copying the component is denied.</summary>
        public bool IsCopyingDenied { get; set; }

        /// <summary>Whether exporting the component is denied.</summary>
        public bool IsExportingDenied { get; set; }

        /// <summary>Whether the component requires an enablement.</summary>
        public bool UseEnablement { get; set; }

        /// <summary>The enablement the component requires.</summary>
        public int? Enablement { get; set; }

        /// <summary>Ids of the components this one refers to.</summary>
        public IList<Guid> References { get; set; }
    }
}
