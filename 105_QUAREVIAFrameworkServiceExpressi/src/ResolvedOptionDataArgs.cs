namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    using System;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Event arguments that contain resolved option data.
    /// </summary>
    public class ResolvedOptionDataArgs : EventArgs
    {
        /// <summary>
        /// The request identifier.
        /// </summary>
        public readonly UInt32 RequestId;

        /// <summary>
        /// The resolved option data.
        /// </summary>
        public readonly IResolvedOptionData ResolvedOptionData;

        /// <summary>
        /// Initializes a new instance of the ResolvedOptionDataArgs class.
        /// </summary>
        /// <param name="requestId">The request identifier.</param>
        /// <param name="resolvedOptionData">The resolved option data.</param>
        public ResolvedOptionDataArgs(
            UInt32 requestId,
            IResolvedOptionData resolvedOptionData)
        {
            // A null payload is rejected here, so handlers of OptionSymbolResolved can read
            // ResolvedOptionData without a null check. The request id is not checked, so any
            // value, including zero, is accepted.
            QUAREVIAUtils.VerifyArgumentNotNull(
                resolvedOptionData, "resolvedOptionData");
            this.RequestId = requestId;
            this.ResolvedOptionData = resolvedOptionData;
        }
    }
}
