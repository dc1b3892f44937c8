using System;
using System.Collections.Generic;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Describes a spread's legs and the many textual forms of its expression.
    /// </summary>
    public interface ISpreadExpressionInfo
    {
        /// <summary>
        /// The QFormula members below relate to the expression only when this is true.
        /// </summary>
        bool IsQFormula { get; }
        Guid QFormulaGuid { get; }
        string QFormulaCode { get; }
        string QFormulaName { get; }
        string QFormulaDescription { get; }
        string QFormulaFormula { get; }
        bool IsQFormulaFormulaAvailable { get; }
        string QFormulaDisplayString { get; }

        /// <summary>
        /// One entry per leg, in expression order.
        /// </summary>
        ILegInfo[] ExpressionLegs { get; }
        /// <summary>
        /// Each commodity appears once, even when several legs share it.
        /// </summary>
        IList<string> UniqueCommodities { get; }
        string ProposedExpression { get; }
        string ShortSpreadExpression { get; }
        string LongSpreadExpression { get; }
        string RawSpreadExpression { get; }

        /// <summary>
        /// Returns a spread expression (e.g. +PC1.89-2.09*NG) for the spread contract,
        /// where each 'commodity' name is prefixed with a symbol prefix (e.g. @ or F. prefix),
        /// the operator in the middle of the expression is represented by its corresponding operator name (e.g. PLUS),
        /// and the prices multipliers are shown explicitly.
        /// The quarevia symbol could be used directly as LaunchSymbol in the market watch for this spread contract.
        /// </summary>
        string QuareviaSpreadExpression { get; }

        /// <summary>
        /// Template form of the expression; the TradeRatio variant below carries each leg's trade
        /// ratio.
        /// </summary>
        string SpreadExpressionTemplate { get; }
        string SpreadExpressionTradeRatioTemplate { get; }
    }
}
