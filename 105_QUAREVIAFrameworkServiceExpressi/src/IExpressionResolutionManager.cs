namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    using System;

    /// <summary>
    /// Interface used for resolving expressions.
    /// </summary>
    public interface IExpressionResolutionManager
    {
        //
        // events
        // .

        /// <summary>
        /// Expression has been resolved.
        /// </summary>
        event EventHandler<ResolvedExpressionArgs> ExpressionResolved;

        /// <summary>
        /// Instrument collection has been received.
        /// </summary>
        event EventHandler<SymbolCollectionEventArgs> SymbolCollectionReceived;

        /// <summary>
        /// An option symbol has been resolved.
        /// </summary>
        event EventHandler<ResolvedOptionDataArgs> OptionSymbolResolved;

        /// <summary>
        /// Proposed expression has been removed.
        /// </summary>
        event EventHandler<ExpressionRemovedEventArgs> ExpressionRemoved;

        //
        // methods
        // .

        /// <summary>
        /// Requests resolution of expression.
        /// </summary>
        /// <param name="expression">Proposed expression
        /// to be resolved.</param>
        /// <returns>Request identifier.</returns>
        uint PlaceRequest(string expression);

        /// <summary>
        /// Requests resolution of instrument collection with given name.
        /// </summary>
        /// <param name="expression">Instrument collection name.</param>
        /// <param name="symbolCollectionType">Type of instrument collection.
        /// </param>
        /// <returns>Request identifier.</returns>
        uint PlaceCollectionRequest(
            string expression, SymbolCollectionType symbolCollectionType);

        /// <summary>
        /// Requests resolution of option symbol.
        /// </summary>
        /// <param name="expression">Option symbol.</param>
        /// <returns> Request identifier.</returns>
        uint PlaceOptionRequest(string expression);

        /// <summary>
        /// Notifies server that the specified request produced is not necessary
        /// any more. Client can call this method within ExpressionResolved
        /// event handle.
        /// </summary>
        /// <param name="requestId">Id of request was returned by call of
        /// one of PlaceRequest* methods.</param>
        void ReleaseRequest(uint requestId);

        /// <summary>
        /// This method will provide an expression a chance to prepare for
        /// the user to trade on it by doing whatever work can be performed
        /// that would enable the user to signal the trade ticket
        /// to trade on the expression.  For example,
        /// an implementation might choose to preemptively show a blinking
        /// indicator so the user could click that light rather than
        /// having to wait to pull the expression across the network
        /// for them to then trade on it; doing some initial work
        /// in advance can improve perceived performance as the user
        /// can click the expression immediately rather than waiting
        /// to receive the expression and then trade on it.
        /// </summary>
        /// <param name="expression">Expression to prepare.</param>
        void PrepareTradingOnSymbol(string expression);
    }
}
