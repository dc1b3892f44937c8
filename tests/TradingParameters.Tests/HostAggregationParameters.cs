using System.Drawing;
using QUAREVIA.Trading.Parameters.COMInterop.Aggregation;

namespace TradingParameters.Tests
{
    /// <summary>
    /// The aggregation a host hands the trading-parameters dialog, as the host's COM objects hand it:
    /// the same legs on the buy and the sell side.
    /// </summary>
    internal sealed class HostAggregationParameters : IAggregationModelParameters, IAggregationModelEnablements, IAggregationModelSideParameters
    {
        /// <summary>
        /// The legs are kept as given; both sides report them.
        /// </summary>
        private readonly AggregationLeg[] _legs;

        public HostAggregationParameters(string symbolName, params AggregationLeg[] legs)
        {
            SymbolName = symbolName;
            SymbolColor = Color.Honeydew;
            _legs = legs;
        }

        public string SymbolName { get; private set; }

        public bool IsQFormula { get; set; }

        public Color SymbolColor { get; set; }

        public IAggregationModelSideParameters BuyParameters
        {
            // Buy and sell hand back this same object, so the two sides always share legs and
            // overfill setting.
            get { return this; }
        }

        public IAggregationModelSideParameters SellParameters
        {
            get { return this; }
        }

        public bool SeparateSettingsForBuysAndSells { get; set; }

        public bool AreOffsetsEnabled { get; set; }

        public AggregationOverfillManagement OverfillManagement { get; set; }

        public void FillLegs(ref AggregationLeg[] legs)
        {
            // The array is copied, so a caller that replaces entries leaves the host's list as it
            // was.
            legs = (AggregationLeg[])_legs.Clone();
        }

        public void FillIcebergEnablements(ref bool[] legsEnablements)
        {
            // The array has one entry per leg, all false: no leg is enabled for icebergs.
            legsEnablements = new bool[_legs.Length];
        }
    }
}
