namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    using System;

    /// <summary>
    /// ExpressionRemoved event arguments.
    /// </summary>
    public class ExpressionRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// The request identifier.
        /// </summary>
        public readonly UInt32 RequestId;

        /// <summary>
        /// The proposed expression.
        /// </summary>
        public readonly string ProposedExpression;

        /// <summary>
        /// Initializes a new instance of the ExpressionRemovedEventArgs class.
        /// </summary>
        /// <param name="requestId">
        /// Identifier of request which was response to.
        /// </param>
        /// <param name="proposedExpression">
        /// The proposed expression.
        /// </param>
        public ExpressionRemovedEventArgs(
            UInt32 requestId,
            string proposedExpression)
        {
            // Unlike the other event argument classes, this one accepts a null proposed
            // expression, so handlers of ExpressionRemoved should not assume a value. RequestId
            // matches the number returned by the placing call.
            this.RequestId = requestId;
            this.ProposedExpression = proposedExpression;
        }
    }
}
