using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ChangeNotifier
{
    /// <summary>
    /// Watches the editing controls of a form and reports when the user changed any of them.
    /// <see cref="Subscribe"/> hooks the value-change events of a control and all its children
    /// (including children added later); the first change sets <see cref="Dirty"/>. The owner
    /// clears <see cref="Dirty"/> after saving. <see cref="DirtyChanged"/> fires whenever the
    /// flag flips.
    /// </summary>
    public class ControlChangeNotifier
    {
        private readonly HashSet<Control> _subscribed = new HashSet<Control>();
        private bool _dirty;

        public event EventHandler DirtyChanged;

        public bool Dirty
        {
            get { return _dirty; }
            set
            {
                if (_dirty == value)
                    return;
                _dirty = value;
                EventHandler handler = DirtyChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Hooks <paramref name="control"/> and every control below it.</summary>
        public void Subscribe(Control control)
        {
            // The set keeps a control from being hooked twice. A control can be reached both by a
            // direct call and by ControlAdded. Null is ignored.
            if (control == null || !_subscribed.Add(control))
                return;

            System.Windows.Forms.CheckBox checkBox = control as System.Windows.Forms.CheckBox;
            System.Windows.Forms.RadioButton radioButton = control as System.Windows.Forms.RadioButton;
            System.Windows.Forms.ComboBox comboBox = control as System.Windows.Forms.ComboBox;
            ListControl listControl = control as ListControl;
            UpDownBase upDown = control as UpDownBase;
            NumericUpDown numeric = control as NumericUpDown;
            DateTimePicker dateTimePicker = control as DateTimePicker;
            TrackBar trackBar = control as TrackBar;

            // The order matters. ComboBox is a ListControl and NumericUpDown is an UpDownBase, so
            // the more specific types are tested first.
            if (checkBox != null)
                checkBox.CheckStateChanged += onValueChanged;
            else if (radioButton != null)
                radioButton.CheckedChanged += onValueChanged;
            else if (comboBox != null)
            {
                comboBox.SelectedIndexChanged += onValueChanged;
                // An editable combo also reports typed text, not just a picked entry.
                if (comboBox.DropDownStyle != ComboBoxStyle.DropDownList)
                    comboBox.TextChanged += onValueChanged;
            }
            else if (listControl != null)
                listControl.SelectedValueChanged += onValueChanged;
            else if (numeric != null)
                numeric.ValueChanged += onValueChanged;
            else if (upDown != null)
                upDown.TextChanged += onValueChanged;
            else if (dateTimePicker != null)
                dateTimePicker.ValueChanged += onValueChanged;
            else if (trackBar != null)
                trackBar.ValueChanged += onValueChanged;
            else if (control is TextBoxBase)
                control.TextChanged += onValueChanged;

            // Every control, containers included, is hooked for children added later. Value
            // changes made from code also raise these events and set Dirty.
            control.ControlAdded += onControlAdded;
            control.Disposed += onControlDisposed;

            foreach (Control child in control.Controls)
                Subscribe(child);
        }

        private void onValueChanged(object sender, EventArgs e)
        {
            // Once Dirty is true, further changes raise nothing, because the setter ignores an
            // unchanged value.
            Dirty = true;
        }

        private void onControlAdded(object sender, ControlEventArgs e)
        {
            Subscribe(e.Control);
        }

        private void onControlDisposed(object sender, EventArgs e)
        {
            // Removes the disposed control from the set, so the set no longer holds a reference to
            // it.
            _subscribed.Remove((Control)sender);
        }
    }
}
