// Stand-in for the native host application (not part of this code and not rebuilt): the host's side of
// the option window (120): its callback (the what-if dialog on the pricing contexts of the window's
// group, the option preferences dialog) and the pricing context holder with the model and day step
// the host prices with.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.BlackScholes;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's pricing context of the option windows: the name of the model its option engine
    /// prices with (103's Black model, as <see cref="HostOptionEngine"/>) and the step of the days to
    /// expiration ([HostStandIn] OptionDaysToExpirationIncrement of quarevia.ini, 0 when not set).
    /// </summary>
    public sealed class HostOptionPricingContextHolder : IOptionPricingContextHolderAx
    {
        private const string SECTION = "HostStandIn";
        private const string DAYS_INCREMENT_KEY = "OptionDaysToExpirationIncrement";

        private readonly IIniFile _iniFile;
        private readonly List<IOptionPricingContextHolderConsumerAx> _consumers = new List<IOptionPricingContextHolderConsumerAx>();

        public HostOptionPricingContextHolder(IIniFile iniFile)
        {
            _iniFile = QUAREVIAUtils.EnsureArgumentNotNull(iniFile, "iniFile");
            string modelName;
            new BlackModelWrapper().GetModelName(false, out modelName);
            ModelName = modelName;
        }

        /// <inheritdoc />
        public string ModelName { get; private set; }

        /// <inheritdoc />
        public int DaysToExpirationIncrement
        {
            get { return int.Parse(_iniFile.GetValue(SECTION, DAYS_INCREMENT_KEY, "0"), CultureInfo.InvariantCulture); }
        }

        /// <inheritdoc />
        public void SetConsumer(IOptionPricingContextHolderConsumerAx consumer)
        {
            if (consumer != null && !_consumers.Contains(consumer))
            {
                _consumers.Add(consumer);
            }
        }
    }

    /// <summary>
    /// The host's callback of an option window: the what-if dialog edits the what-if values of the
    /// group of the window last activated; the option preferences dialog is the host's preferences
    /// window with the option view preference page.
    /// </summary>
    public sealed class HostOptionWindowCallback : IOptionWindowAxCallback
    {
        private readonly HostOptionPricingContexts _pricingContexts;
        private readonly Action _openOptionPreferences;

        /// <summary>
        /// Creates the callback over the host's pricing contexts; <paramref name="openOptionPreferences"/>
        /// shows the host's option preferences.
        /// </summary>
        public HostOptionWindowCallback(HostOptionPricingContexts pricingContexts, Action openOptionPreferences)
        {
            _pricingContexts = QUAREVIAUtils.EnsureArgumentNotNull(pricingContexts, "pricingContexts");
            _openOptionPreferences = openOptionPreferences;
        }

        /// <inheritdoc />
        public void OpenWhatIfDialog()
        {
            Guid groupId = _pricingContexts.SelectedGroupId;
            if (groupId == Guid.Empty)
            {
                Log.Warn("[HostOptionWindowCallback.OpenWhatIfDialog] No option window is active.");
                return;
            }

            // The host's what-if window is not modal: the option window stays live while it is open.
            var dialog = new WhatIfDialog(_pricingContexts.GetCommodity(groupId), _pricingContexts.GetWhatIf(groupId));
            dialog.FormClosed += (sender, e) =>
            {
                if (dialog.DialogResult == DialogResult.OK)
                {
                    _pricingContexts.SetWhatIf(groupId, dialog.Values);
                }
                else if (dialog.DialogResult == DialogResult.Abort)
                {
                    _pricingContexts.SetWhatIf(groupId, null);
                }
                dialog.Dispose();
            };
            dialog.Show();
        }

        /// <inheritdoc />
        public void OpenOptionPreferencesDialog()
        {
            if (_openOptionPreferences != null)
            {
                _openOptionPreferences();
            }
        }

        /// <summary>
        /// The host's what-if window: underlying price, volatility and interest rate (in percent) and
        /// days to expiration; an empty field keeps the market's value. OK sets them, Reset drops them.
        /// </summary>
        private sealed class WhatIfDialog : Form
        {
            private readonly TextBox _underlyingPrice;
            private readonly TextBox _volatility;
            private readonly TextBox _interestRate;
            private readonly TextBox _daysToExpiration;

            public WhatIfDialog(string commodity, HostWhatIfValues values)
            {
                Text = string.Format("{0} - What-if - {1}", BrandingHelper.Instance.ProductName, commodity);
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterScreen;
                ClientSize = new Size(300, 170);
                values = values ?? new HostWhatIfValues();
                _underlyingPrice = addField("Underlying price", 0, values.UnderlyingPrice);
                _volatility = addField("Volatility, %", 1, values.Volatility * 100);
                _interestRate = addField("Interest rate, %", 2, values.InterestRate * 100);
                _daysToExpiration = addField("Days to expiration", 3, values.DaysToExpiration);

                var ok = new Button { Text = "OK", Location = new Point(30, 132) };
                var reset = new Button { Text = "Reset", Location = new Point(112, 132) };
                var cancel = new Button { Text = "Cancel", Location = new Point(194, 132) };
                ok.Click += (sender, e) => close(DialogResult.OK);
                reset.Click += (sender, e) => close(DialogResult.Abort);
                cancel.Click += (sender, e) => close(DialogResult.Cancel);
                Controls.AddRange(new Control[] { ok, reset, cancel });
                AcceptButton = ok;
                CancelButton = cancel;
            }

            /// <summary>The values entered; a field that is empty or not a number is null.</summary>
            public HostWhatIfValues Values
            {
                get
                {
                    double? volatility = number(_volatility);
                    double? interestRate = number(_interestRate);
                    double? days = number(_daysToExpiration);
                    return new HostWhatIfValues
                    {
                        UnderlyingPrice = number(_underlyingPrice),
                        Volatility = volatility / 100,
                        InterestRate = interestRate / 100,
                        DaysToExpiration = days.HasValue ? (int?)Math.Max(0, (int)days.Value) : null,
                    };
                }
            }

            private void close(DialogResult result)
            {
                DialogResult = result;
                Close();
            }

            private TextBox addField(string caption, int row, double? value)
            {
                var label = new Label { Text = caption, Location = new Point(12, 15 + row * 28), AutoSize = true };
                var textBox = new TextBox
                {
                    Location = new Point(160, 12 + row * 28), Width = 120,
                    Text = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty,
                };
                Controls.Add(label);
                Controls.Add(textBox);
                return textBox;
            }

            private static double? number(TextBox textBox)
            {
                double value;
                return double.TryParse(textBox.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
            }
        }
    }
}
