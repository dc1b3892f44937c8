using System;

namespace QUAREVIA.Market.Domain.Metadata.Protocol.Enums
{
    /// <summary>
    /// Remarks on how a symbol was resolved.
    /// </summary>
    [Flags]
    public enum ResolutionResponseFlags
    {
        /// <summary>No remark.</summary>
        None = 0,

        /// <summary>
        /// The symbol named a continuous contract by relative order (e.g. the front month), so the
        /// instrument it resolves to changes when the contracts roll.
        /// </summary>
        ContinuousResultOnResolutionByRelativeOrder = 0x1,
    }
}
