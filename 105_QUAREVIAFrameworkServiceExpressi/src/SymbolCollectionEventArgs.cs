namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    using System;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// ISymbolCollection received event args.
    /// </summary>
    public sealed class SymbolCollectionEventArgs : EventArgs
    {
        /// <summary>
        /// The request identifier.
        /// </summary>
        public readonly UInt32 RequestId;

        /// <summary>
        /// The received ISymbolCollection object.
        /// </summary>
        public readonly ISymbolCollection SymbolCollection;

        /// <summary>
        /// Initializes a new instance of the SymbolCollectionEventArgs class.
        /// </summary>
        /// <param name="requestId">
        /// Identifier of request which was response to.
        /// </param>
        /// <param name="symbolCollection">
        /// Received ISymbolCollection object.
        /// </param>
        public SymbolCollectionEventArgs(
            UInt32 requestId, ISymbolCollection symbolCollection)
        {
            // The collection is checked before any field is set, so an instance never exists with
            // a null SymbolCollection. The request id ties the event back to the value returned by
            // PlaceCollectionRequest.
            QUAREVIAUtils.VerifyArgumentNotNull(
                symbolCollection, "symbolCollection");
            this.RequestId = requestId;
            this.SymbolCollection = symbolCollection;
        }
    }
}
