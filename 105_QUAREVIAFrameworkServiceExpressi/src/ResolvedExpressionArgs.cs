namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    using System;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// IResolvedExpressionData received event arguments.
    /// </summary>
    public sealed class ResolvedExpressionArgs : EventArgs
    {
        /// <summary>
        /// The request identifier.
        /// </summary>
        public readonly UInt32 RequestId;

        /// <summary>
        /// IResolvedExpressionData object data.
        /// </summary>
        public readonly IResolvedExpressionData ResolvedExpressionData;

        /// <summary>
        /// Initializes a new instance of the ResolvedExpressionArgs class.
        /// </summary>
        /// <param name="requestId">Identifier of request 
        /// which was response to.</param>
        /// <param name="resolvedExpressionData">Received IResolvedExpressionData 
        /// object.</param>
        public ResolvedExpressionArgs(
            UInt32 requestId,
            IResolvedExpressionData resolvedExpressionData)
        {
            // A null resolved expression is rejected here, so ExpressionResolved handlers always
            // get data. Failed resolutions still arrive as a non-null object, with the reason in
            // ResolutionErrorMessage.
            QUAREVIAUtils.VerifyArgumentNotNull(
                resolvedExpressionData, "resolvedExpressionData");
            this.RequestId = requestId;
            this.ResolvedExpressionData = resolvedExpressionData;
        }
    }
}
