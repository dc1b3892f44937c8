// Stand-in for the native host application (not part of this code and not rebuilt): a label of the
// host's label list (Config/Labels.csv), which its data provider lists and whose values it serves.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// A label: its attributes as the label list gives them, and the value of an instrument it
    /// stands for (<see cref="Value"/>).
    /// </summary>
    public sealed class HostLabel
    {
        private const int CLASS_PERCENT = 3;
        private const int CLASS_GREEK = 21;
        private const int CLASS_VOLUME_TOTAL = 34;
        private const int CLASS_INTEGER = 13;
        /// <summary>The trade direction bits of a quote's flags (bits 4-5: 1 up, 2 down, 0 flat).</summary>
        private const int BATE_TRADE_UP = 0x10;
        private const int BATE_TRADE_DOWN = 0x20;

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string FullName { get; private set; }
        public string ShortName { get; private set; }
        public uint Class { get; private set; }
        public uint Type { get; private set; }
        public bool IsPriceFormattingPossible { get; private set; }
        public bool IsVolumeFormattingPossible { get; private set; }
        public string Description { get; private set; }
        public string Category { get; private set; }
        public uint ConsumerClass { get; private set; }

        /// <summary>The instrument's value the label stands for (see Config/Labels.csv).</summary>
        public string Value { get; private set; }

        /// <summary>
        /// Reads the labels of the file (lines starting with ';' are comments).
        /// </summary>
        public static List<HostLabel> Read(string fileName)
        {
            var labels = new List<HostLabel>();
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith(";", StringComparison.Ordinal))
                {
                    continue;
                }

                string[] f = line.Split(',');
                labels.Add(new HostLabel
                {
                    Id = f[0].Trim(), Name = f[1].Trim(), FullName = f[2].Trim(), ShortName = f[3].Trim(),
                    Class = uint.Parse(f[4], CultureInfo.InvariantCulture), Type = uint.Parse(f[5], CultureInfo.InvariantCulture),
                    IsPriceFormattingPossible = f[6].Trim() == "1", IsVolumeFormattingPossible = f[7].Trim() == "1",
                    Description = f[8].Trim(), Category = f[9].Trim(), ConsumerClass = uint.Parse(f[10], CultureInfo.InvariantCulture),
                    Value = f[11].Trim(),
                });
            }
            return labels;
        }

        /// <summary>
        /// The label's attribute of that name, as the label list request names it (null for an
        /// attribute the host has no value of).
        /// </summary>
        public object GetAttribute(string attribute)
        {
            switch (attribute)
            {
                case "LabelId": return Id;
                case "LabelName": return Name;
                case "LabelFullName": return FullName;
                case "LabelShortName": return ShortName;
                case "IsFastMarketIndicationNeeded": return false;
                case "IsNewHighIndicationNeeded": return false;
                case "IsNewLowIndicationNeeded": return false;
                case "IsPriceFormattingPossible": return IsPriceFormattingPossible;
                case "LabelClass": return Class;
                case "OutputValueType": return Type;
                case "LabelDescription": return Description;
                case "IsVolumeFormattingPossible": return IsVolumeFormattingPossible;
                case "LabelCategory": return Category;
                case "ConsumerClass": return ConsumerClass;
                default: return null;
            }
        }

        /// <summary>
        /// The label's value for the instrument: its quote, or for an option what the option engine
        /// computed (<paramref name="option"/>) and its series' commodity, underlying and description;
        /// null where the instrument has none.
        /// </summary>
        public object GetValue(HostInstrument instrument, HostOptionValues option)
        {
            if (option == null)
            {
                switch (Value)
                {
                    case "Last": return instrument.Last;
                    case "Bid": return instrument.Bid;
                    case "Ask": return instrument.Ask;
                    case "Open": return instrument.Open;
                    case "High": return instrument.High;
                    case "Low": return instrument.Low;
                    case "Volume": return instrument.Volume;
                    case "BidSize": return instrument.BidSize;
                    case "AskSize": return instrument.AskSize;
                    case "YesterdaySettlement": return instrument.Settlement;
                    case "NetChange": return instrument.Last - instrument.Settlement;
                    case "PercentNetChange": return (instrument.Last - instrument.Settlement) * 100 / instrument.Settlement;
                    case "SessionClosed": return false;
                    case "NewHigh": return instrument.Last >= instrument.High ? 1 : 0;
                    case "NewLow": return instrument.Last <= instrument.Low ? 1 : 0;
                    case "Bate": return instrument.Change > 0 ? BATE_TRADE_UP : instrument.Change < 0 ? BATE_TRADE_DOWN : 0;
                    default: return null;
                }
            }

            switch (Value)
            {
                case "Last": return option.Last;
                case "Bid": return option.Bid;
                case "Ask": return option.Ask;
                case "TheoreticalValue": return valid(option.TheoreticalValue);
                case "Delta": return valid(option.Delta);
                case "Gamma": return valid(option.Gamma);
                case "Vega": return valid(option.Vega);
                case "Theta": return valid(option.Theta);
                case "Rho": return valid(option.Rho);
                case "ImpliedVolatility": return valid(option.ImpliedVolatility);
                case "UnderlyingPrice": return option.UnderlyingPrice;
                case "ExpirationDate": return instrument.Expiry;
                case "Volatility": return option.Volatility;
                case "InterestRate": return option.InterestRate;
                case "DaysToExpiration": return option.DaysToExpiration;
                case "PriceStatus": return 0;
                case "Commodity":
                case "UnderlyingSymbol": return instrument.Underlying;
                case "LongDescription": return longDescription(instrument);
                default: return null;
            }
        }

        /// <summary>
        /// The value as text: prices to the decimals of the instrument's tick, volumes and integers
        /// whole, Greeks and percentages to four decimals, dates as yyyy-MM-dd; null stays null.
        /// </summary>
        public string Format(object value, HostInstrument instrument)
        {
            if (value == null)
            {
                return null;
            }

            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }

            double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            switch (Class)
            {
                case CLASS_VOLUME_TOTAL:
                case CLASS_INTEGER:
                    return number.ToString("F0", CultureInfo.InvariantCulture);
                case CLASS_GREEK:
                case CLASS_PERCENT:
                    return number.ToString("F4", CultureInfo.InvariantCulture);
                default:
                    return number.ToString("F" + decimals(instrument.TickSize), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The decimals of a tick size (0.25: 2, 0.00001: 5).</summary>
        private static int decimals(double tickSize)
        {
            int count = 0;
            while (count < 8 && Math.Abs(tickSize - Math.Round(tickSize, count)) > 1e-12)
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// An option's description with its strike and right after a comma ("E-mini S&amp;P 500 Dec 26, 5900 Call");
        /// the description as it is where its strike is not in it.
        /// </summary>
        private static string longDescription(HostInstrument option)
        {
            int strike = option.Description.LastIndexOf(" " + option.Strike.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal);
            return strike < 0 ? option.Description : option.Description.Substring(0, strike) + "," + option.Description.Substring(strike);
        }

        /// <summary>A model's output, or null where the model could not compute it.</summary>
        private static object valid(double value)
        {
            return double.IsNaN(value) || value == int.MinValue ? (object)null : value;
        }
    }
}
