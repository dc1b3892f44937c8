// Stand-in for the native host application (not part of this code and not rebuilt): the host's window
// of a symbol group's time and sales (part 059 over 132), its host (ISymbolGroupTSHost), and the trade
// feed the host gives it from its moving quotes.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.UI.SymbolGroupTS.COMContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Shows the time and sales control under a choice of the groups the host keeps. The host sets
    /// the control's properties and display time zone, and at each move of its quotes gives it the
    /// trades of the chosen group's instruments: a trade for each instrument whose price or volume
    /// moved, at its last price, with the volume traded since the previous move and the aggressor
    /// side the move shows (up: buy, down: sell); times are in UTC, shifted by the control.
    /// </summary>
    public sealed class SymbolGroupTSHostWindow : Form, ISymbolGroupTSHost
    {
        private readonly string _componentName;
        private readonly ISymbolGroupTSAxControl _control;
        private readonly HostSymbolGroups _groups;
        private readonly HostMarketData _marketData;
        private readonly ComboBox _groupBox;
        private readonly Label _statusLabel;
        private readonly Dictionary<string, KeyValuePair<double, long>> _lastQuotes = new Dictionary<string, KeyValuePair<double, long>>(StringComparer.OrdinalIgnoreCase);
        private HashSet<string> _groupSymbols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Creates the window over a created control, becomes its host, sets its properties (trade
        /// times to <paramref name="timeResolution"/>) and time zone (<paramref name="timeZoneOffset"/>),
        /// and feeds it the trades of the first group.
        /// </summary>
        internal SymbolGroupTSHostWindow(string componentName, ISymbolGroupTSAxControl control, HostSymbolGroups groups, HostMarketData marketData,
            TimeResolution timeResolution, TimeSpan timeZoneOffset)
        {
            _componentName = componentName;
            _control = control;
            _groups = groups;
            _marketData = marketData;

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            long minWidth, minHeight;
            _control.GetMinFrameSize(out minWidth, out minHeight);
            ClientSize = new Size(Math.Max(420, (int)minWidth), 420);
            _groupBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            _groupBox.Items.AddRange(_groups.GroupNames.Cast<object>().ToArray());
            _groupBox.SelectedIndexChanged += (sender, e) => ShowGroup((string)_groupBox.SelectedItem);
            _statusLabel = new Label { Dock = DockStyle.Bottom, Height = 20 };
            var view = (Control)_control;
            view.Dock = DockStyle.Fill;
            Controls.AddRange(new Control[] { view, _groupBox, _statusLabel });

            _control.SetHost(this);
            SymbolGroupTSProperties properties = _control.GetProperties();
            properties.TimeDisplayResolution = timeResolution;
            _control.SetProperties(properties);
            _control.SetTimeZone((int)timeZoneOffset.TotalMinutes);

            if (_groupBox.Items.Count > 0)
            {
                _groupBox.SelectedIndex = 0;
            }
            _marketData.QuotesChanged += quotesChanged;
        }

        /// <summary>The name of the group whose trades are shown, or null.</summary>
        public string GroupName
        {
            get { return (string)_groupBox.SelectedItem; }
        }

        /// <summary>The last thing the host was asked to do.</summary>
        public string Status
        {
            get { return _statusLabel.Text; }
        }

        /// <summary>
        /// Shows the trades of the group of that name from now on, the earlier ones cleared.
        /// </summary>
        public void ShowGroup(string groupName)
        {
            if (!string.Equals(GroupName, groupName, StringComparison.Ordinal))
            {
                _groupBox.SelectedItem = groupName;
                return;
            }

            _groupSymbols = new HashSet<string>(_groups.GetSymbols(groupName).SelectMany(_groups.GetInstruments).Select(i => i.Symbol), StringComparer.OrdinalIgnoreCase);
            _control.ClearTrades();
            Log.Info("[SymbolGroupTSHostWindow.ShowGroup] '{0}': trades of group '{1}' ({2}).", _componentName, groupName, string.Join(", ", _groupSymbols));
        }

        /// <summary>
        /// Gives the control the trades of the group's instruments among those whose quotes moved.
        /// </summary>
        public void AddTrades(IEnumerable<HostInstrument> instruments, DateTime utcTime)
        {
            var trades = new List<TradeInfo>();
            foreach (HostInstrument instrument in instruments.Where(i => _groupSymbols.Contains(i.Symbol)))
            {
                KeyValuePair<double, long> last;
                bool known = _lastQuotes.TryGetValue(instrument.Symbol, out last);
                _lastQuotes[instrument.Symbol] = new KeyValuePair<double, long>(instrument.Last, instrument.Volume);
                if (!known || (last.Key == instrument.Last && last.Value == instrument.Volume))
                {
                    continue;
                }

                trades.Add(new TradeInfo
                {
                    Contract = instrument.Symbol,
                    DisplayPrice = instrument.Last.ToString("F" + decimals(instrument.TickSize), CultureInfo.InvariantCulture),
                    DisplayVolume = instrument.Volume > last.Value ? (instrument.Volume - last.Value).ToString(CultureInfo.InvariantCulture) : string.Empty,
                    Time = utcTime,
                    Side = instrument.Last > last.Key ? TradeSide.Buy : instrument.Last < last.Key ? TradeSide.Sell : TradeSide.Undefined,
                });
            }

            if (trades.Count > 0)
            {
                _control.AddTrades(trades.ToArray(), trades.Count);
            }
        }

        /// <inheritdoc />
        public void LaunchTradeInterface(string symbolName)
        {
            Log.Info("[SymbolGroupTSHostWindow.LaunchTradeInterface] '{0}': trading window for '{1}' asked for.", _componentName, symbolName);
            _statusLabel.Text = string.Format("Trading window asked for {0}.", symbolName);
        }

        /// <summary>
        /// The feed stops with the window.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _marketData.QuotesChanged -= quotesChanged;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Raised on the market data's timer thread: the quotes are read there and the trades given
        /// on the window's thread.
        /// </summary>
        private void quotesChanged(object sender, HostQuotesChangedEventArgs e)
        {
            List<HostInstrument> moved = e.Instruments.Select(i => new HostInstrument { Symbol = i.Symbol, TickSize = i.TickSize, Last = i.Last, Volume = i.Volume }).ToList();
            DateTime time = DateTime.UtcNow;
            try
            {
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(new MethodInvoker(() => AddTrades(moved, time)));
                }
            }
            catch (InvalidOperationException ex)
            {
                Log.Debug("[SymbolGroupTSHostWindow.quotesChanged] '{0}': window closed ({1}).", _componentName, ex.Message);
            }
        }

        private static int decimals(double tickSize)
        {
            string text = tickSize.ToString("R", CultureInfo.InvariantCulture);
            int point = text.IndexOf('.');
            return point < 0 ? 0 : text.Length - point - 1;
        }
    }
}
