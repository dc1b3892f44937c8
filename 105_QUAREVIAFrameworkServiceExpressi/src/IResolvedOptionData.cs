namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface to view resolved option data.
    /// </summary>
    public interface IResolvedOptionData
    {
        /// <summary>
        /// The option contract's strike price, which never includes decimals.
        /// The actual strite price is asdjusted using the number of decimals
        /// in the StrikeFormatted property.  If there are no decimals, the
        /// value in the properties Strike and StrikeFormatted will be the 
        /// same, and an integer constant . It is a real number in general
        /// contexts, but makes more sense to think of it as an integer.
        /// </summary>
        int Strike { get; }

        /// <summary>
        /// Gets the full symbol of contract option, without any decimal
        /// point; the decimal point in the strike price is adjust
        /// by exactly the same number of decimal places as have the strike
        /// price adjusted by the property StrikeToDecimal.
        /// This symbol is used in subscription requests, 
        /// and all contract option responses, 
        /// The symbol can be passed to the method user to 
        /// resolve an option contract by symbol, or to resolve 
        /// quote and trade a market range.
        /// QUAREVIA's normal application space separated format is
        /// used (used as the decimal point when necessary).
        /// </summary>
        string QuareviaFullSymbol { get; }

        /// <summary>
        /// Gets the Option Contract Id.
        /// This id can be safely cast from a double (in ABQ APIs).
        /// This id can safely be a 32 bit int and the maximum int value
        /// has been tested with the current ABQ implementation.
        /// </summary>
        int? OptionSeriesId { get; }

        /// <summary>
        /// Gets progressive series collection for this contract option.
        /// </summary>
        IEnumerable<OptionSeries> OptionSeries { get; }
    }
}
