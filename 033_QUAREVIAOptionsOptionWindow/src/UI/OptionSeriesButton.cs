/*
 * Wraps one option series as a button strip item whose caption shows days to expiration, the
 * expiration month and day, and the display symbol on separate lines. Refresh recomputes the day
 * count and rewrites the caption only when the count changes. MenuItemText gives the same facts on
 * one line, using the last count that Refresh stored.
 */
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.UI.Controls.ButtonStrip;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using System;

namespace QUAREVIA.Options.OptionWindow.UI
{
    internal sealed class OptionSeriesButton : ButtonStripItem.ICustomCues
    {
        /// <summary>
        /// Null until the first Refresh, so MenuItemText read before then shows an empty count, as
        /// in "D (Exp: Dec 22) ESZ2".
        /// </summary>
        private Int32? _lastDte;

        public OptionSeriesButton(OptionSeries optionSeries)
        {
            OptionSeries = optionSeries;
            // The item starts with an empty name and points back to this wrapper through Tag;
            // Refresh fills in its caption.
            Item = new ButtonStripItem(String.Empty) { Tag = this };
        }

        public ButtonStripItem Item { get; private set; }

        public OptionSeries OptionSeries { get; private set; }

        public String MenuItemText
        {
            get { return String.Format("{0}D ({1}) {2}", _lastDte, formatExpirationDate(), OptionSeries.DisplaySymbol); }
        }

        public void Refresh(DateTime? currentTime, IOptionPricingContextHolder pricingContextHolder)
        {
            // Counts whole calendar days and ignores the time of day, using UTC now when no time
            // is given, then adds the holder's increment. E.g. expiry Dec 22, now Dec 16,
            // increment 0 gives 6; increment 2 gives 8.
            Int32 dte = (OptionSeries.ExpirationDateTime.Date - (currentTime ?? DateTime.UtcNow).Date).Days +
                (pricingContextHolder != null ? pricingContextHolder.DaysToExpirationIncrement : 0);
            if (_lastDte == dte)
            {
                // nothing changed - exit
                return;
            }
            _lastDte = dte;
            //
            // 6D
            // Exp: Dec 22
            // Underlying, e.g. ESZ2, YMZ2, GCG3, etc.
            // from top to bottom in the cell
            //
            Item.Name = String.Format("{0}D\n{1}", dte, formatExpirationDate()) +
                (String.IsNullOrEmpty(OptionSeries.DisplaySymbol) ? String.Empty : ("\n" + OptionSeries.DisplaySymbol));
        }

        /// <summary>
        /// The invariant culture keeps English month abbreviations such as "Dec" whatever the
        /// user's locale.
        /// </summary>
        private String formatExpirationDate()
        {
            // the year is not displayed
            return "Exp: " + OptionSeries.ExpirationDateTime.ToString("MMM d", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
