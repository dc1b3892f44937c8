/*
 * Mutable value holding a quote's current price, open, net change and their formatted text for the
 * thermometer coloring calculation. High, Low, TickRange and IsFastMarket have no storage of their
 * own: they read and write the matching members of the wrapped PriceDisplayHint, so assigning
 * PriceDisplayHint replaces all four at once. Being a struct, each copy carries its own values.
 */
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using System;
using System.Diagnostics;
using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer
{
    /// <summary>
    /// The class contains quote data needs to calculate value for displaying in thermometer coloring algorithm.
    /// </summary>
    [DebuggerStepThrough]
    public struct ThermometerQuote
    {
        private PriceDisplayHint _priceDisplayHint;

        public double? NetChange { get; set; }
        public double? Open { get; set; }
        public double? Current { get; set; }
        public double? High
        {
            get { return _priceDisplayHint.High; }
            set { _priceDisplayHint.High = value; }
        }

        public double? Low { get => _priceDisplayHint.Low; set => _priceDisplayHint.Low = value; }
        public string FormattedCurrent { get; set; }
        public string FormattedNetChange { get; set; }
        public TickRange? TickRange
        {
            get { return _priceDisplayHint.TickRange; }
            set { _priceDisplayHint.TickRange = value; }
        }

        public bool IsFastMarket
        {
            get { return _priceDisplayHint.IsFastMarket; }
            set { _priceDisplayHint.IsFastMarket = value; }
        }

        public PriceDisplayHint PriceDisplayHint
        {
            get { return _priceDisplayHint; }
            set { _priceDisplayHint = value; }
        }

        /// <summary>
        /// Sets the formatted texts to empty strings rather than null and the numeric values to
        /// null, and replaces the hint with PriceDisplayHint.Empty, which also gives High, Low,
        /// TickRange and IsFastMarket the values held by Empty.
        /// </summary>
        public void Reset()
        {
            FormattedCurrent = String.Empty;
            FormattedNetChange = String.Empty;
            Current = null;
            NetChange = null;
            Open = null;
            _priceDisplayHint = PriceDisplayHint.Empty;
        }
    }
}
