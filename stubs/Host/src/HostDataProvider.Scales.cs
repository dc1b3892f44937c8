// Stand-in for the native host application (not part of this code and not rebuilt): its data
// provider's answers on how an instrument's prices are shown and stepped ("Request ScaleInfo" and
// "Request TickSizeInfo"), from the tick size in Config/MarketData.csv.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using ADODB;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    public sealed partial class HostDataProvider
    {
        private const byte CONSTANT_TICK_SIZE_TYPE = 67;

        private static readonly Regex ScaleInfoRequest = new Regex(@"^\s*Request\s+ScaleInfo\s+(.+?)\s+for\s+'([^']*)'(.*)$", RegexOptions.IgnoreCase);
        private static readonly Regex TickSizeInfoRequest = new Regex(@"^\s*Request\s+TickSizeInfo\s+\w+\s+for\s+'([^']*)'(.*)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// One row with the scale items asked: the decimal places of the tick size make the scale
        /// (ten to the power of minus the places) and the display specification; a study output on
        /// a symbol is shown as the symbol's prices are.
        /// </summary>
        private Error answerScaleInfo(string commandText, string itemList, string symbol, string statements, Recordset recordset)
        {
            HostInstrument instrument = findExpressionInstrument(symbol);
            if (instrument == null || instrument.TickSize <= 0)
            {
                Log.Warn("[HostDataProvider.answerScaleInfo] Unknown symbol: '{0}'.", commandText);
                return new Error(string.Format("The symbol '{0}' is unknown.", symbol), NOT_SERVED_ERROR_CODE);
            }

            int decimalPlaces = DecimalPlaces(instrument.TickSize);
            string displaySpec = string.Format(CultureInfo.InvariantCulture, "{{\"DecimalPlaces\":{0},\"DecimalSeparator\":46}}", decimalPlaces);
            var values = new List<object>();
            foreach (string item in splitList(itemList))
            {
                recordset.Fields.Append(item);
                switch (item)
                {
                    case "Scale": values.Add((short)-decimalPlaces); break;
                    case "PriceDisplaySpec":
                    case "AdaptivePriceDisplaySpec": values.Add(displaySpec); break;
                    case "IsPriceFormatting": values.Add(true); break;
                    case "HasAdjustedPriceScale":
                    case "IsVolumeFormatting": values.Add(false); break;
                    case "FractionalVolumeMinSize": values.Add(0m); break;
                    default: values.Add(0); break;
                }
            }

            object[] row = values.ToArray();
            return fill(commandText, statements, () => new List<object[]> { row }, recordset);
        }

        /// <summary>One row: the instrument's tick size, the same at every price.</summary>
        private Error answerTickSizeInfo(string commandText, string symbol, string statements, Recordset recordset)
        {
            HostInstrument instrument = _marketData.Find(symbol);
            if (instrument == null || instrument.TickSize <= 0)
            {
                Log.Warn("[HostDataProvider.answerTickSizeInfo] Unknown symbol: '{0}'.", commandText);
                return new Error(string.Format("The symbol '{0}' is unknown.", symbol), NOT_SERVED_ERROR_CODE);
            }

            foreach (string field in new[] { "TickSizeType", "LowerPriceBound", "UpperPriceBound", "LowerMonthBound", "UpperMonthBound", "TickSize", "TickValue" })
            {
                recordset.Fields.Append(field);
            }

            // A tick of one unit of the instrument is worth the tick size.
            object[] row = { CONSTANT_TICK_SIZE_TYPE, null, null, null, null, instrument.TickSize, instrument.TickSize };
            return fill(commandText, statements, () => new List<object[]> { row }, recordset);
        }

        /// <summary>The number of decimal places of a tick size (at most 8).</summary>
        internal static int DecimalPlaces(double tickSize)
        {
            int places = 0;
            while (places < 8 && Math.Abs(Math.Round(tickSize, places) - tickSize) > 1e-12)
            {
                places++;
            }

            return places;
        }
    }
}
