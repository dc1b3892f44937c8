// Stand-in for the native host application (not part of this code and not rebuilt): the aggregation
// the host hands the trading parameters dialog (part 144), read from Config/TradingParameters.ini.

using System;
using System.Drawing;
using System.Globalization;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters.COMInterop.Aggregation;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The parameters and enablements of the host's aggregation strategy: its symbol, the buy and sell
    /// side of each leg, whether the sides have their own settings, and the legs that may use icebergs.
    /// </summary>
    internal sealed class HostAggregationModelParameters : IAggregationModelParameters, IAggregationModelEnablements
    {
        private const string AGGREGATION_SECTION = "Aggregation";

        private readonly bool[] _icebergEnablements;

        private HostAggregationModelParameters(string symbolName, bool[] icebergEnablements)
        {
            SymbolName = symbolName;
            _icebergEnablements = icebergEnablements;
        }

        /// <summary>
        /// Reads the strategy from <paramref name="fileName"/>: [Aggregation] and its legs [AggrLeg1], ...,
        /// each with its Buy... and Sell... settings.
        /// </summary>
        public static HostAggregationModelParameters Load(string fileName)
        {
            var file = new IniFile(fileName);
            int legCount = int.Parse(file.ReadValue(AGGREGATION_SECTION, "LegCount", "0"), CultureInfo.InvariantCulture);
            var buyLegs = new AggregationLeg[legCount];
            var sellLegs = new AggregationLeg[legCount];
            var icebergEnablements = new bool[legCount];
            for (int i = 0; i < legCount; i++)
            {
                string section = "AggrLeg" + (i + 1).ToString(CultureInfo.InvariantCulture);
                buyLegs[i] = readLeg(file, section, "Buy");
                sellLegs[i] = readLeg(file, section, "Sell");
                icebergEnablements[i] = file.ReadBoolValue(section, "IcebergEnabled");
            }

            return new HostAggregationModelParameters(file.ReadValue(AGGREGATION_SECTION, "Symbol", string.Empty), icebergEnablements)
            {
                IsQFormula = file.ReadBoolValue(AGGREGATION_SECTION, "IsQFormula"),
                SymbolColor = ColorTranslator.FromHtml(file.ReadValue(AGGREGATION_SECTION, "SymbolColor", "White")),
                SeparateSettingsForBuysAndSells = file.ReadBoolValue(AGGREGATION_SECTION, "SeparateSettingsForBuysAndSells"),
                AreOffsetsEnabled = file.ReadBoolValue(AGGREGATION_SECTION, "AreOffsetsEnabled"),
                BuyParameters = new Side(readOverfillManagement(file, "BuyOverfillManagement"), buyLegs),
                SellParameters = new Side(readOverfillManagement(file, "SellOverfillManagement"), sellLegs)
            };
        }

        /// <inheritdoc />
        public string SymbolName { get; private set; }

        /// <inheritdoc />
        public bool IsQFormula { get; private set; }

        /// <inheritdoc />
        public Color SymbolColor { get; private set; }

        /// <inheritdoc />
        public IAggregationModelSideParameters BuyParameters { get; private set; }

        /// <inheritdoc />
        public IAggregationModelSideParameters SellParameters { get; private set; }

        /// <inheritdoc />
        public bool SeparateSettingsForBuysAndSells { get; private set; }

        /// <inheritdoc />
        public bool AreOffsetsEnabled { get; private set; }

        /// <inheritdoc />
        public void FillIcebergEnablements(ref bool[] legsEnablements)
        {
            legsEnablements = (bool[])_icebergEnablements.Clone();
        }

        private static AggregationLeg readLeg(IniFile file, string section, string side)
        {
            return new AggregationLeg(file.ReadValue(section, "DisplayName", section))
            {
                Size = uint.Parse(file.ReadValue(section, "Size", "1"), CultureInfo.InvariantCulture),
                MarketTakingTradingDistribution = double.Parse(file.ReadValue(section, side + "MarketTakingTradingDistribution", "100"), CultureInfo.InvariantCulture),
                MarketMakingTradingDistribution = double.Parse(file.ReadValue(section, side + "MarketMakingTradingDistribution", "0"), CultureInfo.InvariantCulture)
            };
        }

        private static AggregationOverfillManagement readOverfillManagement(IniFile file, string key)
        {
            return (AggregationOverfillManagement)Enum.Parse(typeof(AggregationOverfillManagement), file.ReadValue(AGGREGATION_SECTION, key, "Accept"), true);
        }

        /// <summary>
        /// One side (buys or sells) of the aggregation.
        /// </summary>
        private sealed class Side : IAggregationModelSideParameters
        {
            private readonly AggregationLeg[] _legs;

            public Side(AggregationOverfillManagement overfillManagement, AggregationLeg[] legs)
            {
                OverfillManagement = overfillManagement;
                _legs = legs;
            }

            public AggregationOverfillManagement OverfillManagement { get; private set; }

            public void FillLegs(ref AggregationLeg[] legs)
            {
                legs = (AggregationLeg[])_legs.Clone();
            }
        }
    }
}
