/*
 * Wraps one check box that fills the control and exposes its state as ToUsePriceColoring.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    /// <summary>
    /// A check box that turns price coloring on or off.
    /// </summary>
    public sealed class PriceOptionsSelector : UserControl
    {
        private readonly CheckBox _priceColoringCheckBox = new CheckBox { Text = "Use price coloring", Dock = DockStyle.Fill };

        public PriceOptionsSelector()
        {
            // Raised with this control as the sender, for user clicks and setter calls alike, but
            // only when the checked state actually changes.
            _priceColoringCheckBox.CheckedChanged += (sender, e) => ToUsePriceColoringChanged?.Invoke(this, EventArgs.Empty);
            Controls.Add(_priceColoringCheckBox);
        }

        public event EventHandler ToUsePriceColoringChanged;

        public bool ToUsePriceColoring
        {
            get { return _priceColoringCheckBox.Checked; }
            set { _priceColoringCheckBox.Checked = value; }
        }
    }
}
