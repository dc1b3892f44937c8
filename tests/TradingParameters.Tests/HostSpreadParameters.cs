/*
 * Gives the dialog tests a spread in the form the host's COM objects hand it. The constructor
 * takes the symbol and the legs and fixes the symbol colour. FillLegs hands the legs out as a
 * fresh array, and the remaining settings are plain properties that tests set before they apply
 * the model.
 */
using System.Drawing;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Spread;

namespace TradingParameters.Tests
{
    /// <summary>
    /// The spread a host hands the trading-parameters dialog, as the host's COM objects hand it.
    /// </summary>
    internal sealed class HostSpreadParameters : ISpreadModelParameters, ISpreadModelEnablements
    {
        private readonly SpreadLeg[] _legs;

        public HostSpreadParameters(string symbolName, params SpreadLeg[] legs)
        {
            SymbolName = symbolName;
            SymbolColor = Color.LightSteelBlue;
            _legs = legs;
        }

        public string SymbolName { get; private set; }

        public bool IsQFormula { get; set; }

        public Color SymbolColor { get; set; }

        public SpreadOverfillManagement OverfillManagement { get; set; }

        public SpreadAlignToStrategyLots AlignToStrategyLots { get; set; }

        public RoundingMode RoundingMode { get; set; }

        public bool SkipSecondaryPriceAdjustment { get; set; }

        public bool FillKillPatternsEnabled { get; set; }

        public void FillLegs(ref SpreadLeg[] legs)
        {
            // Clone makes a new array on each call, so replacing an element of the returned array
            // leaves _legs as it was.
            legs = (SpreadLeg[])_legs.Clone();
        }
    }
}
