/*
 * Links a set of radio buttons to enum keys, so the checked button and the nullable Value always
 * match, whichever side changes. Each added button stores its key in Tag, which lets the shared
 * CheckedChanged and EnabledChanged handlers map a button back to its key. A user click reaches
 * setValue through the checked handler, while code sets the selection through Value.
 * RemoveAllButtons and Dispose detach the handlers from the buttons and empty the map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.UI.AccessoriesContract.Preferences;

namespace QUAREVIA.Market.UI.Accessories.Preferences
{
    public sealed class RadioButtonGroup<TEnum> : IRadioButtonGroup<TEnum>, IDisposable
        where TEnum : struct
    {
        private readonly Dictionary<TEnum, RadioButton> _valueToRadioButtonMap = new Dictionary<TEnum, RadioButton>();
        private TEnum? _value;

        #region IRadioButtonGroup Members

        public event EventHandler<EventArgs> ValueChanged;
        public event EventHandler<DataEventArgs<TEnum>> EnabledChanged;

        public TEnum? Value
        {
            [DebuggerStepThrough]
            get { return _value; }
            set { setValue(value); }
        }

        public void SetEnabledState(bool isEnabled, params TEnum[] keys)
        {
            foreach (TEnum key in keys)
            {
                RadioButton radioButton;

                // Keys that have no registered button are skipped without an error.
                if (_valueToRadioButtonMap.TryGetValue(key, out radioButton))
                {
                    radioButton.Enabled = isEnabled;
                }
            }
        }

        public bool IsEnabled(TEnum radioButtonKey)
        {
            RadioButton radioButton;

            // A key that has no registered button reports false.
            return _valueToRadioButtonMap.TryGetValue(radioButtonKey, out radioButton) && radioButton.Enabled;
        }

        public void AddButton(TEnum key, RadioButton radioButton)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(radioButton, "radioButton");
            // One button cannot be registered under two keys, and a repeated key makes
            // Dictionary.Add throw.
            QUAREVIAUtils.VerifyArgument(!_valueToRadioButtonMap.ContainsValue(radioButton),
                                    "The radio button is already added!");

            _valueToRadioButtonMap.Add(key, radioButton);
            radioButton.Tag = key;
            radioButton.CheckedChanged += onRadioButtonCheckedChanged;
            radioButton.EnabledChanged += onRadioButtonEnabledChanged;
        }

        public void RemoveAllButtons()
        {
            foreach (RadioButton radioButton in _valueToRadioButtonMap.Values)
            {
                radioButton.EnabledChanged -= onRadioButtonEnabledChanged;
                radioButton.CheckedChanged -= onRadioButtonCheckedChanged;
                radioButton.Tag = null;
            }

            // The handlers are already detached here, so unchecking the old button does not call
            // back. This line must come before Clear, because setValue looks up the old value in
            // the map.
            Value = null;
            _valueToRadioButtonMap.Clear();
        }

        #endregion

        private void setValue(TEnum? newValue)
        {
            // Setting the value it already has, including null to null, leaves the buttons alone
            // and raises no ValueChanged.
            if (Equals(_value, newValue))
            {
                return;
            }

            QUAREVIAUtils.Verify(!newValue.HasValue || _valueToRadioButtonMap.ContainsKey(newValue.Value),
                            "Not expected value!");
            if (_value.HasValue)
            {
                _valueToRadioButtonMap[_value.Value].Checked = false;
            }

            // The new value is stored before its button is checked. Checking the button raises
            // CheckedChanged, which sets the same value again and returns at the early exit.
            _value = newValue;

            if (_value.HasValue)
            {
                _valueToRadioButtonMap[_value.Value].Checked = true;
            }
            ValueChanged.InvokeEventHandler(this, EventArgs.Empty);
        }

        private void onRadioButtonCheckedChanged(object sender, EventArgs args)
        {
            var radioButton = (RadioButton) sender;

            // The button being unchecked also raises CheckedChanged, but only the checked button
            // updates Value.
            if (radioButton.Checked)
            {
                Value = (TEnum) radioButton.Tag;
            }
        }

        private void onRadioButtonEnabledChanged(object sender, EventArgs e)
        {
            var key = (TEnum) ((RadioButton) sender).Tag;
            EnabledChanged.InvokeEventHandler(this, new DataEventArgs<TEnum>(key));
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Subscribers are removed first, so the Value = null inside RemoveAllButtons raises no
            // ValueChanged to them.
            ValueChanged = null;
            EnabledChanged = null;
            RemoveAllButtons();
        }

        #endregion
    }
}
