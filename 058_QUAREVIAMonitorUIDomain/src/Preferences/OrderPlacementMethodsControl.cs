/*
 * Shows three check boxes and exposes each one as a bool property with its own change event. Each
 * event is raised from its box's CheckedChanged. It therefore fires for user clicks and for setter
 * calls alike, but not when a setter assigns the value the box already has.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    /// <summary>
    /// Check boxes of the order placement methods: fast click, middle click and sweep mode.
    /// </summary>
    public sealed class OrderPlacementMethodsControl : UserControl
    {
        /// <summary>
        /// Tops of 0, 20 and 40 stack the boxes one under the other, and AutoSize fits each box to
        /// its text.
        /// </summary>
        private readonly CheckBox _fastClickCheckBox = new CheckBox { Text = "Fast click", Top = 0, AutoSize = true };
        private readonly CheckBox _middleClickCheckBox = new CheckBox { Text = "Middle click", Top = 20, AutoSize = true };
        private readonly CheckBox _sweepModeCheckBox = new CheckBox { Text = "Sweep mode", Top = 40, AutoSize = true };

        public OrderPlacementMethodsControl()
        {
            // Each handler passes this control as the sender, not the check box, so listeners see
            // OrderPlacementMethodsControl.
            _fastClickCheckBox.CheckedChanged += (sender, e) => IsFastClickEnabledChanged?.Invoke(this, EventArgs.Empty);
            _middleClickCheckBox.CheckedChanged += (sender, e) => IsMiddleClickEnabledChanged?.Invoke(this, EventArgs.Empty);
            _sweepModeCheckBox.CheckedChanged += (sender, e) => IsSweepModeEnabledChanged?.Invoke(this, EventArgs.Empty);
            Controls.AddRange(new Control[] { _fastClickCheckBox, _middleClickCheckBox, _sweepModeCheckBox });
        }

        public event EventHandler IsFastClickEnabledChanged;

        public event EventHandler IsMiddleClickEnabledChanged;

        public event EventHandler IsSweepModeEnabledChanged;

        public bool IsFastClickEnabled
        {
            get { return _fastClickCheckBox.Checked; }
            set { _fastClickCheckBox.Checked = value; }
        }

        public bool IsMiddleClickEnabled
        {
            get { return _middleClickCheckBox.Checked; }
            set { _middleClickCheckBox.Checked = value; }
        }

        public bool IsSweepModeEnabled
        {
            get { return _sweepModeCheckBox.Checked; }
            set { _sweepModeCheckBox.Checked = value; }
        }
    }
}
