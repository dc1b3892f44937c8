/*
 * Immutable record of one option instrument row: its prefix, month, year, strike, long symbol and
 * the row's completion flag.
 */
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Options.OptionWindow.Model.OptionMetadataManager
{
    internal sealed class OptionInstrumentData
    {
        /// <summary>
        /// Sentinel for rows that cannot be mapped: empty strings, Int32.MinValue as the no-strike
        /// marker, and IsCompleted set to true. Consumers detect it by reference comparison with
        /// this instance, since the class defines no equality of its own.
        /// </summary>
        public static readonly OptionInstrumentData Empty = new OptionInstrumentData(
            string.Empty, string.Empty, string.Empty, int.MinValue, string.Empty, true
        );

        public OptionInstrumentData(string prefix, string month, string year, int strike, string quareviaLongSymbol, bool isCompleted)
        {
            Prefix = prefix;
            Month = month;
            Year = year;
            Strike = strike;
            QuareviaLongSymbol = quareviaLongSymbol;
            IsCompleted = isCompleted;
        }

        public string Prefix { get; private set; }
        public string Month { get; private set; }
        public string Year { get; private set; }
        public int Strike { get; private set; }
        public string QuareviaLongSymbol { get; private set; }
        public bool IsCompleted { get; private set; }

        public override string ToString()
        {
            return new ToStringUtility(GetType())
                .Append("Prefix", Prefix)
                .Append("Month", Month)
                .Append("Year", Year)
                .Append("Strike", Strike)
                .Append("QuareviaLongSymbol", QuareviaLongSymbol)
                .Append("IsCompleted", IsCompleted)
                .ToString();
        }
    }
}
