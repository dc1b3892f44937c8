namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    using System.Collections.Generic;

    /// <summary>
    /// Resolved expression data interface.
    /// </summary>
    public interface IResolvedExpressionData
    {
        /// <summary>
        /// Gets proposed expression.
        /// Original proposed expression.
        /// </summary>
        string ProposedExpression { get; }

        /// <summary>
        /// Gets expression QName, should be unique value.
        /// Unambiguously resolved expression.
        /// </summary>
        string ExpressionQName { get; }

        /// <summary>
        /// Gets expression QNumber.
        /// Atomically resolved expression suitable to quote distribution.
        /// Only used by Quote Surface components.
        /// </summary>
        string ExpressionQNumber { get; }

        /// <summary>
        /// Gets expression type.
        /// </summary>
        ExpressionDataType ExpressionType { get; }

        /// <summary>
        /// Gets full symbol as submitted to CGE for consistent subscriptions.
        /// Required for real-time market data subscriptions.
        /// Required for submitting orders/exercising into.
        /// </summary>
        string InstrumentFullSymbol { get; }

        /// <summary>
        /// Gets commodity symbol.
        /// Note that the value obtained in this property may have
        /// a null or empty-string value in the following scenarios:
        /// - It may not be set upon receipt of an Expression as part of
        /// an ABO 'Order Initialize' response.  It may subsequently arrive
        /// in a future ABO response.  As long as batching is enabled, this
        /// is not expected to occur.
        /// - If a spread expression is sent and one of the symbols could not be
        /// resolved, there might be scenarios where an Expression arrives with
        /// a value of IsSymbolFullyResolved = false and the value
        /// in this property is missing.  The reason for this is that there
        /// will be no valid commodity.
        /// </summary>
        string CommoditySymbol { get; }

        /// <summary>
        /// Gets short text symbol for trading, should be used as
        /// representation of ProposedExpression.
        /// </summary>
        string PreferenceSymbol { get; }

        /// <summary>
        /// Gets short symbol description.
        /// </summary>
        string ShortDescription { get; }

        /// <summary>
        /// Gets symbol description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets detailed symbol description /name.
        /// </summary>
        string LongDescription { get; }

        /// <summary>
        /// Gets the symbol string to be used for a launch.  This
        /// symbol string may or may not be the same one that is 
        /// used on the Service Manager Side.
        /// </summary>
        string LaunchSymbol { get; }

        /// <summary>
        /// Gets QFormula segment ids[].
        /// All sub-expression id's present in downloaded
        /// QFormulaDictionary.
        /// </summary>
        IList<System.Guid> QFormulaSegmentsIds { get; }

        /// <summary>
        /// Gets Q Formula info.
        /// If expression is a Q formula this will be set to the formula being
        /// used in this expression.
        /// If this expression is not a Q formula this will be NULL.
        /// </summary>
        QFormulaInfo? QFormulaInfo { get; }

        /// <summary>
        /// Gets delay minutes .
        /// </summary>
        int DelayMinutes { get; }

        /// <summary>
        /// Gets delay minutes for end of day quotes.
        /// </summary>
        int EodDelayMinutes { get; }

        /// <summary>
        /// Gets resolution error message.
        /// </summary>
        string ResolutionErrorMessage { get; }

        /// <summary>
        /// Gets a value indicating whether uses Bid/Ask's in bars calculation.
        /// </summary>
        bool UsesBidsAsksInBars { get; }

        /// <summary>
        /// Gets a value indicating whether is inverted.
        /// Not inverted shows whether this expression is inverted or not.
        /// </summary>
        bool IsInverted { get; }

        /// <summary>
        /// Gets options related flag.
        /// Not related to options shows whether this expression is related to 
        /// options or not. A shortcut for Expression.ExpressionType & 
        /// ( Option | FutOption | ComboOption). 
        /// </summary>
        bool IsOptionsRelated { get; }

        /// <summary>
        /// Gets aoExpression. 
        /// Object with other methods and properties .
        /// Need for further usage (provides to ABO).
        /// </summary>
        IAoExpression AoExpression { get; }

        /// <summary>
        /// Gets contract root symbol.
        /// </summary>
        string ContractRootSymbol { get; }

        /// <summary>
        /// Gets a value indicating whether has detailed order book.
        /// </summary>
        bool HasDetailedOrderBook { get; }

        /// <summary>
        /// Gets a value indicating whether fractional volume supported.
        /// </summary>
        bool IsFractionalVolumeSupported { get; }

        /// <summary>
        /// Gets a value indicating whether has reversed scale.
        /// </summary>
        bool HasReversedScale { get; }

        /// <summary>
        /// Gets exchange id.
        /// </summary>
        int ExchangeId { get; }
    }
}
