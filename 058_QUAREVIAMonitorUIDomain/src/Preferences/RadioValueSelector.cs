using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    /// <summary>
    /// A column of radio buttons, one for each value of an enum, bound to a <see cref="SelectedValue{T}"/>:
    /// checking a button sets the value, setting the value checks its button.
    /// </summary>
    public class RadioValueSelector<T> : UserControl where T : struct
    {
        private readonly Dictionary<T, RadioButton> _buttons = new Dictionary<T, RadioButton>();
        private readonly SelectedValue<T> _selectedValue = new SelectedValue<T>();

        protected RadioValueSelector()
        {
            var top = 0;
            // One button per value: an enum's aliases (names of the same value) share it.
            foreach (T value in Enum.GetValues(typeof(T)).Cast<T>().Distinct())
            {
                // An alias (a second name of the same value) gets no button of its own.
                if (_buttons.ContainsKey(value))
                    continue;
                var item = value;
                var button = new RadioButton { Text = item.ToString(), Left = 0, Top = top, AutoSize = true };
                button.CheckedChanged += (sender, e) =>
                {
                    if (button.Checked)
                        _selectedValue.Value = item;
                };
                _buttons.Add(item, button);
                Controls.Add(button);
                top += 20;
            }
            _selectedValue.ValueChanged += onSelectedValueChanged;
        }

        protected SelectedValue<T> SelectedValue
        {
            get { return _selectedValue; }
        }

        private void onSelectedValueChanged(object sender, EventArgs e)
        {
            foreach (var pair in _buttons)
                pair.Value.Checked = _selectedValue.Value.HasValue && EqualityComparer<T>.Default.Equals(pair.Key, _selectedValue.Value.Value);
        }
    }
}
