namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A component to be overwritten by an import that is in use.
    /// </summary>
    public class DIORunningComponentInfo
    {
        /// <summary>Id of the component.</summary>
        public Guid Id { get; set; }

        /// <summary>Name of the component.</summary>
        public string Name { get; set; }

        /// <summary>What the component is used as.</summary>
        public DIOComponentUsageKind UsageKind { get; set; }

        /// <summary>What uses the component.</summary>
        public IList<DIORunningComponentConsumerInfo> UsedByComponents { get; set; }
    }
}
