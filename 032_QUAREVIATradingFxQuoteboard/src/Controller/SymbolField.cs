/*
 * Keeps the display data for a quoteboard symbol cell. It combines the symbol specification, the
 * latest auxiliary price value from an output source and the system-wide color preferences into a
 * new SymbolData stored in Data. Refresh polls the output and rebuilds Data only when a different
 * value object has arrived. Update rebuilds only when the output, the specification or the
 * net-change display mode changed, and a preferences change always rebuilds. Text and back colors
 * depend first on resolution state and then on the delayed and end-of-day flags, and the
 * net-change color depends on the sign of the change.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
    internal sealed class SymbolField : IFxQuoteboardField<SymbolData>
    {        
        private const string PERCENT_SIGN = "%";

        private SymbolSpecification _symbolSpecification;
        private IFxQuoteboardOutput<AuxiliaryPriceData> _output;
        /// <summary>
        /// Holds the last value read from the output, compared by reference to detect new data.
        /// </summary>
        private AuxiliaryPriceData _lastOutputValue;
        private readonly SystemWidePreferencesConsumer _systemWidePreferences;
        private NetChangeDisplay _netChangeDisplay;

        public SymbolField(SymbolSpecification symbolSpecification, IFxQuoteboardOutput<AuxiliaryPriceData> output, SystemWidePreferencesConsumer systemWidePreferences, NetChangeDisplay netChangeDisplay)
        {
            _systemWidePreferences = systemWidePreferences;
            // Set before initialize so the reference check has a baseline. If the output has no
            // value yet, Empty matches Empty and no change is reported.
            _lastOutputValue = AuxiliaryPriceData.Empty;
            initialize(symbolSpecification, output, netChangeDisplay);
        }

        #region Implementation of IFxQuoteboardField<T>

        public SymbolData Data { get; private set; }

        public void MarkUsed()
        {
            // Affects only the current SymbolData instance; the next rebuild replaces Data with a
            // new object.
            Data.IsNewData = false;
        }

        public void Refresh()
        {
            if (updateLastOutputValue())
            {
                updateData();
            }
        }

        #endregion

        public void Update(SymbolSpecification symbolSpecification, IFxQuoteboardOutput<AuxiliaryPriceData> output, NetChangeDisplay netChangeDisplay)
        {
            // The output is compared by reference and the specification by Equals. When nothing
            // changed, the existing Data is kept and no rebuild happens.
            if (ReferenceEquals(_output, output) && _symbolSpecification.Equals(symbolSpecification) &&
                _netChangeDisplay == netChangeDisplay)
            {
                return;
            }
            initialize(symbolSpecification, output, netChangeDisplay);
        }

        public void OnSystemWidePreferencesUpdated()
        {
            updateData();
        }

        private void initialize(SymbolSpecification symbolSpecification, IFxQuoteboardOutput<AuxiliaryPriceData> output, NetChangeDisplay netChangeDisplay)
        {
            _symbolSpecification = symbolSpecification;
            _output = output;
            _netChangeDisplay = netChangeDisplay;
            // The change flag is ignored here because the specification or the display mode may
            // have changed even when the price value did not.
            updateLastOutputValue();
            updateData();
        }

        private bool updateLastOutputValue()
        {
            // Falls back to Empty unless an output exists and reports ValueAvailable. Because the
            // check is by reference, a new object with the same content still counts as a change.
            AuxiliaryPriceData value = _output != null && _output.State == ValueRequestState.ValueAvailable ? _output.GetValue() : AuxiliaryPriceData.Empty;
            if (ReferenceEquals(value, _lastOutputValue))
            {
                return false;
            }

            _lastOutputValue = value;
            return true;
        }

        private void updateData()
        {
            String netChange = _lastOutputValue.FormattedNetChange;
            // The percent sign is added only to a non-empty value in percent mode. For example,
            // "1.25" becomes "1.25%", while an empty value stays empty.
            if (!String.IsNullOrEmpty(netChange) && _netChangeDisplay == NetChangeDisplay.NetChangePercent)
            {
                netChange += PERCENT_SIGN;
            }
            Color foreColor = calculateForeColor();
            Color netChangeForeColor = calculateNetChangeForeColor();
            Color backColor = calculateBackColor();
            // Italic marks a resolution still in progress; every other state is drawn bold.
            FontStyle fontStyle = _symbolSpecification.ResolutionState == ResolutionState.InProgress ? FontStyle.Italic : FontStyle.Bold;
            Data = new SymbolData(_symbolSpecification.FullSymbol, _symbolSpecification.DisplaySymbol, _symbolSpecification.ProposedSymbol,
                _symbolSpecification.ResolutionState, _symbolSpecification.Description, _symbolSpecification.LongDescription,
                netChange, _lastOutputValue.FormattedSpread, foreColor, netChangeForeColor, backColor, fontStyle);
        }
        
        private Color calculateForeColor()
        {
            // Colors follow a fixed precedence: Empty or InProgress gives none, Unresolved gives
            // the contract-not-found color, then delayed wins over end-of-day, and a live resolved
            // symbol gets Color.Empty.
            if (_symbolSpecification.ResolutionState == ResolutionState.Empty || _symbolSpecification.ResolutionState == ResolutionState.InProgress)
            {
                return Color.Empty;
            }
            else if (_symbolSpecification.ResolutionState == ResolutionState.Unresolved)
            {
                return _systemWidePreferences.ContractNotFoundTextColor;
            }

            if (_symbolSpecification.IsDelayed)
            {
                return _systemWidePreferences.DelayedQuoteTextColor;
            }

            if (_symbolSpecification.IsEod)
            {
                return _systemWidePreferences.EodTextColor;
            }

            return Color.Empty;
        }

        private Color calculateNetChangeForeColor()
        {
            // The net-change color applies only to resolved symbols, and Flat and any unlisted
            // type share the zero color.
            if (_symbolSpecification.ResolutionState != ResolutionState.Resolved)
            {
                return Color.Empty;
            }

            switch (_lastOutputValue.NetChangeType)
            {
                case NetChangeType.Positive:
                    return _systemWidePreferences.NetChgPosTextColor;
                case NetChangeType.Negative:
                    return _systemWidePreferences.NetChgNegTextColor;
                case NetChangeType.Flat:
                    return _systemWidePreferences.NetChgZeroTextColor;
                default:
                    return _systemWidePreferences.NetChgZeroTextColor;
            }
        }

        private Color calculateBackColor()
        {
            // Same precedence as calculateForeColor, but it uses the background preferences.
            if (_symbolSpecification.ResolutionState == ResolutionState.Empty || _symbolSpecification.ResolutionState == ResolutionState.InProgress)
            {
                return Color.Empty;
            }

            if (_symbolSpecification.ResolutionState == ResolutionState.Unresolved)
            {
                return _systemWidePreferences.ContractNotFoundBkColor;
            }

            if (_symbolSpecification.IsDelayed)
            {
                return _systemWidePreferences.DelayedQuoteBkColor;
            }

            if (_symbolSpecification.IsEod)
            {
                return _systemWidePreferences.EodBkColor;
            }

            return Color.Empty;
        }
    }
}
