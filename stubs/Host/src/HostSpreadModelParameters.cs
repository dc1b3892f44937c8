// Stand-in for the native host application (not part of this code and not rebuilt): the spread the
// host hands the trading parameters dialog (part 144), read from Config/TradingParameters.ini.

using System;
using System.Drawing;
using System.Globalization;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Spread;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The parameters and enablements of the host's spread strategy: its symbol, options and legs.
    /// </summary>
    internal sealed class HostSpreadModelParameters : ISpreadModelParameters, ISpreadModelEnablements
    {
        private const string SPREAD_SECTION = "Spread";

        private readonly SpreadLeg[] _legs;

        private HostSpreadModelParameters(string symbolName, SpreadLeg[] legs)
        {
            SymbolName = symbolName;
            _legs = legs;
        }

        /// <summary>
        /// Reads the strategy from <paramref name="fileName"/>.
        /// </summary>
        public static HostSpreadModelParameters Load(string fileName)
        {
            var file = new IniFile(fileName);
            int legCount = int.Parse(file.ReadValue(SPREAD_SECTION, "LegCount", "0"), CultureInfo.InvariantCulture);
            var legs = new SpreadLeg[legCount];
            for (int i = 0; i < legCount; i++)
            {
                string section = "Leg" + (i + 1).ToString(CultureInfo.InvariantCulture);
                legs[i] = new SpreadLeg(file.ReadValue(section, "DisplayName", section))
                {
                    Size = double.Parse(file.ReadValue(section, "Size", "1"), CultureInfo.InvariantCulture),
                    Working = file.ReadBoolValue(section, "Working")
                };
            }

            return new HostSpreadModelParameters(file.ReadValue(SPREAD_SECTION, "Symbol", string.Empty), legs)
            {
                IsQFormula = file.ReadBoolValue(SPREAD_SECTION, "IsQFormula"),
                SymbolColor = ColorTranslator.FromHtml(file.ReadValue(SPREAD_SECTION, "SymbolColor", "White")),
                OverfillManagement = readEnum<SpreadOverfillManagement>(file, "OverfillManagement"),
                AlignToStrategyLots = readEnum<SpreadAlignToStrategyLots>(file, "AlignToStrategyLots"),
                RoundingMode = readEnum<RoundingMode>(file, "RoundingMode"),
                SkipSecondaryPriceAdjustment = file.ReadBoolValue(SPREAD_SECTION, "SkipSecondaryPriceAdjustment"),
                FillKillPatternsEnabled = file.ReadBoolValue(SPREAD_SECTION, "FillKillPatternsEnabled")
            };
        }

        /// <inheritdoc />
        public string SymbolName { get; private set; }

        /// <inheritdoc />
        public bool IsQFormula { get; private set; }

        /// <inheritdoc />
        public Color SymbolColor { get; private set; }

        /// <inheritdoc />
        public SpreadOverfillManagement OverfillManagement { get; private set; }

        /// <inheritdoc />
        public SpreadAlignToStrategyLots AlignToStrategyLots { get; private set; }

        /// <inheritdoc />
        public RoundingMode RoundingMode { get; private set; }

        /// <inheritdoc />
        public bool SkipSecondaryPriceAdjustment { get; private set; }

        /// <inheritdoc />
        public bool FillKillPatternsEnabled { get; private set; }

        /// <inheritdoc />
        public void FillLegs(ref SpreadLeg[] legs)
        {
            legs = (SpreadLeg[])_legs.Clone();
        }

        private static T readEnum<T>(IniFile file, string key)
        {
            return (T)Enum.Parse(typeof(T), file.ReadValue(SPREAD_SECTION, key, "0"), true);
        }
    }
}
